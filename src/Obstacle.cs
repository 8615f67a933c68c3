/*
 * A serializable description of one obstacle. The height getter returns length when no height is
 * set, except for CutHole. The ballRadius getter falls back to 2.1 for IronBall, 2.5 for Bomb and
 * 0 otherwise. The copy constructor places the copy 8 units lower.
 */
using System;
using UnityEngine;

[Serializable]
public class Obstacle
{
	public Vector2 pos = new Vector2(20, 20);
	public LevelData.ObstacleType type;
	public float height {
		get {
			if(_height == 0 && type != LevelData.ObstacleType.CutHole) {
				return length;
			}
			return _height;
		} set {
			_height = value;
		}
	}
	public float length = 6;
	public float radius = 3;
	public float rotation;
	public float offset;
	public float _height;
	public float _ballRadius;
	public float ballRadius {
		get {
			if(_ballRadius != 0) {
				return _ballRadius;
			}
			switch(type) {
			case LevelData.ObstacleType.IronBall: return 2.1f;
			case LevelData.ObstacleType.Bomb: return 2.5f;
			default: return 0;
			}
		} set {
			_ballRadius = value;
		}
	}

	public Obstacle() {}

	// copy obstacle and lower its position by 8
	public Obstacle(Obstacle template) {
		pos = template.pos;
		pos.y -= 8;
		type = template.type;
		// This reads through the height getter, so an unset template height becomes its length
		// here, except for CutHole; radius, offset and the ball radius keep their defaults.
		height = template.height;
		length = template.length;
		rotation = template.rotation;
	}
}
