namespace MyGame
{

	/// <summary>
	/// 軽量ステートマシーン
	/// </summary>
	public class MiniStateMachine
	{
		public enum StateProcess
		{
			Enter,      //最初
			Execute,    //実行中
			Exit,       //最後
		}

		/// <summary>
		/// Each state is one delegate that is called with Enter, Execute or Exit.
		/// </summary>
		public delegate void ExecuteState(StateProcess pross);

		ExecuteState playState;     //実行ステート
		ExecuteState nextState;     //次のステート

		/// <summary>
		/// ステートを変える
		/// [in]	state	次のステート
		/// </summary>
		public void ChangeState(ExecuteState state)
		{
			nextState = state;
		}

		/// <summary>
		/// クリア
		/// </summary>
		public void Clear()
		{
			playState = null;
			nextState = null;
		}

		/// <summary>
		/// ステートマシーン実行
		/// </summary>
		public void Execute()
		{
			// A switch frame runs the old Exit and the new Enter but no Execute; Execute starts on
			// the following call.
			if (nextState != null)
			{
				if (playState != null)
				{
					playState(StateProcess.Exit);
				}

				playState = nextState;

				// Cleared before Enter, so a ChangeState made inside Enter is entered on the next call.
				nextState = null;

				//処理始まり
				playState(StateProcess.Enter);
			}
			else
			{
				if (playState != null)
				{
					//実行中
					playState(StateProcess.Execute);
				}
			}
		}
	}
}
