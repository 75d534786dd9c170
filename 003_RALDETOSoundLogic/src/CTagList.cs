/*
 * Holds the VTML tags for one sentence. CTagListElement is one tag: its kind, whether it covers a
 * range or a point, a value, positions and a pause length. CTagList keeps elements in the order
 * AddTag is called and exposes them only through enumeration, for foreach.
 */
using System.Collections;
using System.Collections.Generic;

namespace RALDETO.SoundLogic
{
    /// <summary>
    /// 文章に付ける VTML タグ１件
    /// </summary>
    class CTagListElement
    {
        /// <summary>
        /// タグの種類
        /// </summary>
        public enum VTML_TagSet
        {
            pitch,
            speed,
            volume,
            pause
        }

        /// <summary>
        /// タグの形（範囲に付けるか、位置に挿入するか）
        /// </summary>
        public enum VTML_TagType
        {
            /// <summary>
            /// As the example uses them, a range tag sets both InsertIndex and EndIndex, while a
            /// point tag sets InsertIndex with EndIndex -1.
            /// </summary>
            range,
            point
        }

        /// <summary>
        /// ポーズの長さ（unknown は未設定）
        /// </summary>
        public enum PauseTypeList
        {
            /// <summary>
            /// The example gives non-pause tags unknown.
            /// </summary>
            unknown,
            shortPause,
            middlePause,
            longPause
        }

        public VTML_TagSet Tag;
        public VTML_TagType Type;
        /// <summary>
        /// 設定値（-1 は未設定）
        /// </summary>
        public int Value;
        /// <summary>
        /// 挿入位置（文字位置）
        /// </summary>
        public int InsertIndex;
        /// <summary>
        /// 終了位置（-1 は未設定）
        /// </summary>
        public int EndIndex;
        public PauseTypeList PauseType;
    }

    /// <summary>
    /// 文章に付ける VTML タグの一覧
    /// </summary>
    class CTagList : IEnumerable<CTagListElement>
    {
        /// <summary>
        /// Only the reference is readonly; AddTag still grows the list.
        /// </summary>
        private readonly List<CTagListElement> _Tags = new List<CTagListElement>();

        /// <summary>
        /// タグを追加する
        /// </summary>
        public void AddTag(CTagListElement.VTML_TagSet tag, CTagListElement.VTML_TagType type, int value, int insertIndex, int endIndex, CTagListElement.PauseTypeList pauseType)
        {
            // Nothing is validated or de-duplicated, so a tag is stored exactly as passed.
            _Tags.Add(new CTagListElement { Tag = tag, Type = type, Value = value, InsertIndex = insertIndex, EndIndex = endIndex, PauseType = pauseType });
        }

        public IEnumerator<CTagListElement> GetEnumerator()
        {
            // Adding a tag while enumerating makes the List enumerator throw
            // InvalidOperationException.
            return _Tags.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
