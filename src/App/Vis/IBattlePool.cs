/*
 * Battle pooling: Init takes a context and factory config, the pooling work runs as enumerators,
 * and Release ends it.
 */
using System;
using System.Collections;

namespace App.Vis {
	public interface IBattlePool {
		void Init(Context context, FactoryConfig battleFactoryConfig);
		void Release();
		IEnumerator FinishPooling();
		/// <summary>
		/// The result comes through the poolResult callback, since the return value is the
		/// enumerator itself.
		/// </summary>
		IEnumerator PoolMinimalCount(Action<RCBattleResult> poolResult);
	}
}
