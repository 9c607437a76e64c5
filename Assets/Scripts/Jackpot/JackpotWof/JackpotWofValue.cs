/*
 * Holds one wheel's slot values in order; item i belongs to slot i.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Jackpot.JackpotWof
{
	public class JackpotWofValue
	{
		public List<int> data { get; set; }
	}
}
