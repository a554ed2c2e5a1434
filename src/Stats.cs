/*
 * Static counters filled during play; MathItUp folds them into bonusDosh, and Clear zeroes all of
 * them, bonusDosh included.
 */
using UnityEngine;

public static class Stats{

	public static int flyingKills;
	public static int meleeKills;
	public static int riflemanLosses;
	public static int vanguardLosses;
	public static int turretLosses;
	public static int straightWallLosses;
	public static int cornerWallLosses;
	public static int bonusDosh;

	/// <summary>
	/// Adds 1 per kill and subtracts 2 per loss onto the running total: 3 kills and 1 turret loss
	/// add 1.
	/// </summary>
	public static void MathItUp(){
		bonusDosh += flyingKills;
		bonusDosh += meleeKills;
		bonusDosh -= riflemanLosses * 2;
		bonusDosh -= vanguardLosses * 2;
		bonusDosh -= turretLosses * 2;
		bonusDosh -= straightWallLosses * 2;
		bonusDosh -= cornerWallLosses * 2;
	}
	public static void Clear(){
		flyingKills = 0;
		meleeKills = 0;
		riflemanLosses = 0;
		vanguardLosses = 0;
		turretLosses = 0;
		straightWallLosses = 0;
		cornerWallLosses = 0;
		bonusDosh = 0;
	}
}
