/*
 * Calls an action once for each element of an array of any rank, passing the array and the index
 * vector. ArrayTraverse advances that vector like an odometer, with the first dimension changing
 * fastest.
 */
using System;

namespace Selmerel.Core;

public static class ArrayExtensions
{
    public static void ForEach(this Array array, Action<Array, int[]> action)
    {
        if (array.LongLength == 0) return;
        var walker = new ArrayTraverse(array);
        // Every call gets the same Position array, which Step then changes, so copy it if it must
        // be kept. A 2x3 array yields [0,0], [1,0], [0,1], [1,1], [0,2], [1,2].
        do action(array, walker.Position);
        while (walker.Step());
    }
}

internal class ArrayTraverse
{
    public int[] Position;
    private readonly int[] maxLengths;

    public ArrayTraverse(Array array)
    {
        maxLengths = new int[array.Rank];
        for (var i = 0; i < array.Rank; ++i)
        {
            maxLengths[i] = array.GetLength(i) - 1;
        }

        Position = new int[array.Rank];
    }

    public bool Step()
    {
        for (var i = 0; i < Position.Length; ++i)
        {
            if (Position[i] < maxLengths[i])
            {
                Position[i]++;
                for (var j = 0; j < i; j++)
                {
                    Position[j] = 0;
                }

                return true;
            }
        }

        return false;
    }
}
