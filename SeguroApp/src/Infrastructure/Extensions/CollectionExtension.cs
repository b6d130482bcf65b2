/*
 * Reorders any writable list in place into a random order.
 */
using System;
using System.Collections.Generic;

namespace SeguroApp.Infrastructure.Extensions
{
    public static class CollectionExtension
    {
        public static void Shuffle<T>(this IList<T> list)
        {
            Random rng = new Random();

            int n = list.Count;
            while (n > 1)
            {
                n--;
                // k is drawn from 0..n inclusive, so an element may stay where it is; lists of 0
                // or 1 items skip the loop.
                int k = rng.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }
    }
}
