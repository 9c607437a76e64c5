/*
 * Record of one winning line: which line, which symbol, how many matched and the gold it paid.
 */
using System;

namespace BE
{
	[Serializable]
	public class WinItem
	{
		public int Line;
		public int Matches;
		public int SymbolIdx;
		public float WinGold;	

		/// <summary>
		/// Takes the symbol index before the match count, unlike the field order.
		/// </summary>
		public WinItem(int _Line, int _SymbolIdx, int _Matches, float _WinGold)
		{
			Line = _Line;
			SymbolIdx = _SymbolIdx;
			Matches = _Matches;
			WinGold = _WinGold;
		}
	}
}
