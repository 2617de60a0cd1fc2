/*
 * Provides a shared BatchOps implementation whose redeemCode does nothing but log the given code
 * as a warning when warnings are enabled.
 */
using com.beltelor.LORVARELLib.Concurrent;
using com.beltelor.LORVARELLib.Data;
using com.beltelor.LORVARELLib.Logger;
using JetBrains.Annotations;
using UnityEngine;

namespace com.beltelor.ObroVia {
	class FakeBatchOps : BatchOps {
		public static readonly FakeBatchOps instance = new FakeBatchOps();

		/// <summary>
		/// Private, so the static instance is the only object of this class.
		/// </summary>
		FakeBatchOps() {}
		
		public void redeemCode(string code) {
			if (Log.isWarn) Log.warn($"{nameof(FakeBatchOps)}: {nameof(redeemCode)}({code})");
		}
	}
}
