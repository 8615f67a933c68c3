using System;
using System.IO;
using System.Linq;
using DigIt;
using SQLite;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game from a fresh scene on fresh storage.</summary>
public abstract class Game
{
    protected readonly string storage = Path.Combine(Path.GetTempPath(), "digit-tests", Guid.NewGuid().ToString("N"));

    protected Game()
    {
        Debug.output = TextWriter.Null;
        Directory.CreateDirectory(storage);
        PlayerPrefs.DeleteAll();
        Load();
    }

    protected void Load()
    {
        Scene.Load(storage);
        Host.Step(0.1f);
    }

    protected SQLiteConnection Database => new SQLiteConnection(Path.Combine(storage, GameGlobals.local_db));

    /// <summary>Stage 1 (from score 0) holds levels 1 and 2, stage 2 (from score 2) level 3; level 1 is unlocked.</summary>
    protected static void SeedLevels()
    {
        foreach (string sql in new[] {
            "INSERT INTO Stage (id, required_score_to_unlock) VALUES (1, 0), (2, 2)",
            "INSERT INTO Level (id, stage_id, sort_order) VALUES (1, 1, 1), (2, 1, 2), (3, 2, 1)" })
            Manager.localDB.ExecuteNonQuery(sql);
        Manager.localDB.UnlockLevel(1);
    }

    protected int Stat(string column, int level_id)
        => Database.ExecuteScalar<int>("SELECT " + column + " FROM LevelStats WHERE level_id = ?", level_id);

    protected static GameManager Manager => GameManager.instance;
    protected static BallScript Ball => Scene.ball.GetComponent<BallScript>();
    protected static float SoilArea => Scene.Soil().Sum(p => p.area);

    protected static void Play()
    {
        Scene.Tap("GameManager.PlayButtonTapped");
        Host.Step(0.2f);
    }

    /// <summary>The ball comes to rest at the basket's target point.</summary>
    protected static void RestInBasket()
    {
        Scene.Ball(20, 10.67f, 0, 1);
        Host.Step(3f);
    }
}
