/*
 * Orders path and state pairs for the items state buffer so that newer LastUpdate times sort
 * first, and equal times fall back to ordering by path.
 */
using System.Collections.Generic;

namespace Intel.Calnotor.Pinning.ShellExt
{    
    public class PairPathShowPinComparer : IComparer<KeyValuePair<string, ShowPinLastUpdate>>
    {
       public int Compare(KeyValuePair<string, ShowPinLastUpdate> x, KeyValuePair<string, ShowPinLastUpdate> y)
        {
            if (x.Value.LastUpdate < y.Value.LastUpdate)
            {
                return 1;
            }
            if (x.Value.LastUpdate > y.Value.LastUpdate)
            {
                return -1;
            }
            else
            {
                // Ties use a culture-sensitive, case-sensitive comparison, unlike the buffer's
                // case-insensitive key comparer.
                return string.Compare(x.Key, y.Key);
            }
        }
    }
}
