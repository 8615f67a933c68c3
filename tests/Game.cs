/*
 * Base of every test class: each instance gets its own temporary storage, silences debug output,
 * loads the scene there and runs 0.1 s. Helpers reach the manager, the ball, the total soil area
 * and a LevelStats column. The assembly attribute runs facts one at a time, since they share the
 * static scene.
 */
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
    /// <summary>
    /// A new GUID per instance keeps each fact's database apart.
    /// </summary>
    protected readonly string storage = Path.Combine(Path.GetTempPath(), "digit-tests", Guid.NewGuid().ToString("N"));

    protected Game()
    {
        Debug.output = TextWriter.Null;
        Directory.CreateDirectory(storage);
        Load();
    }

    protected void Load()
    {
        Scene.Load(storage);
        Host.Step(0.1f);
    }

    /// <summary>
    /// Each access opens a new connection to the level database in this storage.
    /// </summary>
    protected SQLiteConnection Database => new SQLiteConnection(Path.Combine(storage, GameGlobals.local_db));

    /// <summary>
    /// The column name is joined into the SQL text, while level_id is bound as a parameter.
    /// </summary>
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
