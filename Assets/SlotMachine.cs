/*
 * Plain data for one slot machine: id, name and version, bonus type with per-step rewards, row
 * count, line layout, symbols and minimum bet.
 */
using Assets.Scripts.Model;
using System;
using System.Collections.Generic;

public class SlotMachine
{
    public int Id;
    public string Name;
    public string Version;
    public int BonusType;
    /// <summary>
    /// Score rewards for each step
    /// </summary>
    public int[][] BonusRewards;
    public int BonusSteps;
    public int RowCount;
    public List<int> LineTable;
    public List<Line> LineList;
    public List<Symbol> SymbolList;
    public int MinBet;
}
