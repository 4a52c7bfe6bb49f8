/*
 * Mentions the type Dictionary<int, BetterList<IList>> inside a static method that does nothing
 * else.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class AOTDummy {

	public static void Dummy() {
        // Dictionary
        Dictionary<int, BetterList<IList>> chunks;
	}		
}
