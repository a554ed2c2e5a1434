/*
 * Keeps one static money total; ChangeMoney adds signed amounts.
 */
using UnityEngine;

public static class Money  {
    public static int money;

    public static void ChangeMoney(int change)
    {
        money += change;
    }
}
