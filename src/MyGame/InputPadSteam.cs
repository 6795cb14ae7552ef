using UnityEngine;

namespace MyGame
{
    /// <summary>
    /// 入力.
    /// </summary>
    public class InputPadSteam : InputPadBase
    {
        ////////////////////////////////////////
        // Method
        ////////////////////////////////////////

        /// <summary>
        /// 開始.
        /// </summary>
        void Start()
        {

        }

        /// <summary>
        /// 更新.
        /// </summary>
        public override void Tick()
        {
        }
    }
}
