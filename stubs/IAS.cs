// Stand-in for the in-house advert service (IAS), not the service: GetAdvert hands out one blank
// advert with the address that the host's part gives in AdUrl.
using System;
using System.Collections;
using UnityEngine;
using MELRATEC.Events;

namespace MELRATEC.Enums
{
    public enum AdSize { Square }
}

namespace MELRATEC.Events
{
    public class AdInfo
    {
        public string AdUrl;
    }

    public class EventAdArgs : EventArgs
    {
        public Texture2D Image;
        public AdInfo AdInfo;
    }
}

namespace MELRATEC.Adverts
{
    public class IAS
    {
        public static readonly IAS Instance = new IAS();
        public static EventHandler<EventAdArgs> OnAdReceived;
        public string AdUrl;

        public IEnumerator GetAdvert(MELRATEC.Enums.AdSize size)
        {
            yield return null;
            OnAdReceived?.Invoke(this, new EventAdArgs { Image = new Texture2D(), AdInfo = new AdInfo { AdUrl = AdUrl } });
        }
    }
}
