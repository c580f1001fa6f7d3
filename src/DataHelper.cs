/*
 * Returns the numbers 1 to Number in random order, filled in order and then shuffled in place from
 * the end.
 */
using UnityEngine;

public class DataHelper
{
    public static int[] GetRandomArray(int Number)
    {
        int[] resultArray = new int[Number];
        for (int i = 0; i < Number; i++)
        {
            resultArray[i] = i + 1;
        }

        for (int i = Number - 1; i >= 0; i--)
        {
            // The integer upper bound is exclusive, so rand runs 0 to i and an element may stay
            // where it is.
            int rand = UnityEngine.Random.Range(0, i + 1);
            int temp = resultArray[rand];
            resultArray[rand] = resultArray[i];
            resultArray[i] = temp;
        }

        return resultArray;
    }
}
