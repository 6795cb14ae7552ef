using PModExtensions;
using UnityEngine;


namespace MyGame
{
    /// <summary>
    /// 振動データ
    /// </summary>
    public class VibrationData
    {
        /// <summary>
        /// パターンファイルが読み込み中かを取得する
        /// </summary>
        public bool IsLoadingData { get { return isLoad; } }


        /// <summary> true:読み込み中 </summary>
        private bool isLoad = false;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VibrationData() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="binData">パターンデータ</param>
        public VibrationData(byte[] binData)
        {
            // Delegates to SetData, so the loading flag follows the same rules as a later SetData
            // call.
            SetData(binData);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="path">振動データファイル</param>
        public VibrationData(string path)
        {
            // Delegates to SetResourcesData, so construction and reload handle the flag
            // identically.
            SetResourcesData(path);
        }


        /// <summary>
        /// 振動データをセットする
        /// </summary>
        /// <param name="binData">パターンデータ</param>
        public void SetData(byte[] binData)
        {
            // 読み込みフラグを更新
            isLoad = false;

            // The flag is reset before this check, so null data still leaves IsLoadingData false.
            if (binData != null)
            {
            }
        }

        /// <summary>
        /// リソースデータをセットする
        /// </summary>
        /// <param name="path">パターンファイル</param>
        public void SetResourcesData(string path)
        {
            // 読み込みフラグを更新
            isLoad = false;

            // The flag is reset before this check, so a null or empty path still leaves
            // IsLoadingData false.
            if (!string.IsNullOrEmpty(path))
            {
            }
        }
    }
}
