/*
 * Static holder of the detective's state: game clock, money, health, reputation, sleep counters
 * and current investigation target. The derived flags combine these counters: snoozing is true
 * while napping, waiting to wake or at home, and away is true at home or on a mission.
 */
using System;
using UnityEngine;
using Drama;

namespace Game {
  static class Player {
    public static DateTime time = new DateTime(1948, 11, 11, 5, 30, 0);
    public static DateTime lastsleep = new DateTime(1948, 11, 11, 5, 30, 0);
    public static int drunk;
    public static int rep_good;
    public static int rep_bad;
    public static int cash = 1000;
    public static int health = 4;

    public static int napping;
    public static int napto;
    public static int nextnap;
    public static int naptime;
    public static bool snoozing { get { return napto > 0 || napping > 0 || athome; } }
    public static int home;
    /// <summary>
    /// Any positive home value counts as being at home.
    /// </summary>
    public static bool athome { get { return home > 0; } }
    public static int nosleep;

    public static int mission;
    public static bool onmission { get { return mission > 0; } }

    public static bool away { get { return athome || onmission; } }

    public static Actor investigate;
    public static INode trace;
    public static INode sample;
    public static bool follow;
    public static string action;

    public static void CheckMission() {
    }

    public static void CheckSnooze(bool wakeup = false) {
    }
  }
}
