/*
 * A row of per-level statistics that LocalDB stores as a SQLite table, with flags such as unlocked
 * and solved kept as 0 or 1.
 */
using System.Security.Cryptography;

public class LevelStats
{
	public int level_id { get; set; }
	public int unlocked { get; set; }
	public int solved { get; set; }
	public int solution_unlocked { get; set; }
	public int p1 { get; set; }
	public int p2 { get; set; }
	public int p3 { get; set; }
	public int time_spent { get; set; }
	public int restarts { get; set; }
	public int solved_times { get; set; }
	public int stars { get; set; }
	public int uploaded { get; set; }

	/// <summary>
	/// Only the id, unlocked and solved are printed.
	/// </summary>
	public override string ToString() {
		return string.Format ("[Level: Id={0}, unlocked={1} solved={2}]", level_id, unlocked, solved);
	}
}
