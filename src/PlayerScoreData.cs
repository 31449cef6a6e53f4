/*
 * One leaderboard row: Score stays the server's string, and position is a 1-based rank.
 */
using System;

public class PlayerScoreData
{
    public String Name;
    public String Score;
    public int position;
}
