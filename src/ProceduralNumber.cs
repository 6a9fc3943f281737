/*
 * Wraps System.Random with its seed, so peers built with the same seed draw identical integer
 * sequences.
 */
using UnityEngine;

public class ProceduralNumber
{
    private System.Random _random;
    public int GetSeed { get; private set; }

    public ProceduralNumber(int seed)
    {
        GetSeed = seed;
        _random = new System.Random(seed);
    }

    public int GetInt(int max)
    {
        // Returns a value from 0 up to max minus 1.
        return _random.Next(max);
    }


}
