/*
 * Finds items whose grouping key occurs more than once in a sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telvonex.RadarTracker.Ptz
{
    public static class Extention
    {
        public static IEnumerable<T> GetMoreThanOnceRepeated<T>(this IEnumerable<T> extList, Func<T, object> groupProps) where T : class
        {
            // For keys A, A, A, B this yields the second and third A, skipping the first of each
            // group; GetAllRepeated would yield all three A items.
            return from z in extList.GroupBy(groupProps) from t in z.Skip(1) select t;

        }
        public static IEnumerable<T> GetAllRepeated<T>(this IEnumerable<T> extList, Func<T, object> groupProps) where T : class
        {

            return extList.GroupBy(groupProps).Where(z => z.Count() > 1).SelectMany(z => z);

        }
    }
}
