/*
 * Holds one setting as a section, a key and a value, all stored as strings.
 */
namespace RALDETO.Entities
{
    /// <summary>
    /// 設定テーブル（T_SETTING）の１行
    /// </summary>
    public class T_SETTING
    {
        public string Section { get; set; }
        public string KeyName { get; set; }
        public string KeyValue { get; set; }
    }
}
