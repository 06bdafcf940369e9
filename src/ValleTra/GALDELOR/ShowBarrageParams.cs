/*
 * Groups an untyped ArrayList and an Is360Video flag; List starts null.
 */
using System.Collections.Generic;
using System.Collections;

namespace ValleTra.GALDELOR
{
	public class ShowBarrageParams
	{
		public bool Is360Video;
		public ArrayList List;
		public ShowBarrageParams(){}
	}
}
