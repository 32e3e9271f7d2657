/*
 * Carries one message for MessageCenter: a key and an untyped content, both set once in the
 * constructor and then only readable. Receivers cast Values themselves.
 */
namespace BRARILIO
{
    /// <summary>
    /// 消息：键与内容
    /// </summary>
    public class KeyValuesUpdate
    {
        private string _Key;
        private object _Values;

        public string Key
        {
            get { return _Key; }
        }

        public object Values
        {
            get { return _Values; }
        }

        public KeyValuesUpdate(string key, object valueObj)
        {
            _Key = key;
            _Values = valueObj;
        }
    }
}
