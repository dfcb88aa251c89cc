// Stand-in for Com.OneSignal (not served here): no push service; the tags the app sends are kept.
using System.Collections.Generic;

namespace Com.OneSignal
{
    public class OneSignal
    {
        public static OneSignal Current { get; } = new OneSignal();

        public IDictionary<string, string> Tags { get; } = new Dictionary<string, string>();

        public string AppId { get; private set; }

        public OneSignal StartInit(string appId)
        {
            AppId = appId;
            return this;
        }

        public void EndInit()
        {
        }

        public void SendTag(string key, string value) => Tags[key] = value;

        public void DeleteTag(string key) => Tags.Remove(key);
    }
}
