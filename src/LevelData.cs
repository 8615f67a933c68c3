/*
 * Serializable description of one level: balls, obstacles, a flat soil grid, an id, a difficulty
 * and a banner flag. Reset gives empty ball and obstacle lists and a default soil grid.
 */
using System;
using System.Collections.Generic;
using DigIt;
using UnityEngine;

[Serializable]
public class LevelData
{
    public List<BallItem> ballItems;
    public List<Obstacle> obstacles;
    public List<bool> soilItems;

    public int level_id;

    public int difficulty;

    public bool bannerAd;

    /// <summary>
    /// Each obstacle kind has an explicit number, so its value stays fixed if members are
    /// reordered.
    /// </summary>
    public enum ObstacleType
    {
        Wall = 0,
        Box = 1,
        IronBall = 2,
        Board = 3,
        Trapdoor = 4,
        Peg = 5,
        CutHole = 6,
        Bomb = 7,
        Star = 8,
        HeavyButton = 9,
        Logo_dig = 10,
        Logo_it = 11,
        SeeSaw = 12,
        Turbine = 13,
        Bumper = 14,
        Cross = 15,
        StoneBox = 16,
        ArcWall = 17,
    }

    public LevelData(int level, int stageIndex)
    {
        Reset();
    }

    public void Reset()
    {
        ballItems = new List<BallItem>();
        obstacles = new List<Obstacle>();

        soilItems = new List<bool>();

        for (int row = 0; row < GameGlobals.soilRows; row++)
        {
            for (int col = 0; col < GameGlobals.soilColumns; col++)
            {
                // Cells are added row by row at index row x soilColumns + col; with 10 rows the
                // first 8 rows are true and the bottom 2 false.
                soilItems.Add(row < GameGlobals.soilRows - 2);
            }
        }
    }
}
