// Stand-in for FDTFUNCTIONSLib (the FdtFunctions COM library): ChannelDictionaryForFdtClass, the channel
// collection a DTM hands to the frame from IDtmChannel.GetChannels.
using System.Collections;
using System.Collections.Generic;
using Jigfdt.Fdt100;

namespace FDTFUNCTIONSLib
{
    /// <summary>
    /// Channels under their ids, kept in the order they were added; enumerating it yields the channels.
    /// </summary>
    public class ChannelDictionaryForFdtClass : IFdtChannelCollection
    {
        private readonly List<KeyValuePair<object, IFdtChannel>> items = new List<KeyValuePair<object, IFdtChannel>>();

        public void Add(IFdtChannel channel, ref object key)
        {
            items.Add(new KeyValuePair<object, IFdtChannel>(key, channel));
        }

        public IEnumerator GetEnumerator()
        {
            foreach (KeyValuePair<object, IFdtChannel> item in items)
                yield return item.Value;
        }
    }
}
