/*
 * Scene-persistent singleton that hands out distinct tile prefab indexes from a seeded generator.
 * SetSeed resets the generator and refills the candidate list with every tile index; GetIndexes
 * and GetTile then draw without replacement, so peers seeded alike get the same order.
 */
using System.Collections.Generic;
using UnityEngine;

public class TilePool : MonoBehaviour
{
    public static TilePool Instance { get; private set; }
    public GameObject[] m_tiles;
    private List<int> _validIndexes;
    private ProceduralNumber _random;
    [SerializeField] private GameSettings _gameSettings;
    /// <summary>
    /// Draws MaxLevel indexes without repeats and removes them, so at least MaxLevel must remain:
    /// from [0,1,2], roll 1 takes 1 and leaves [0,2].
    /// </summary>
    public int[] GetIndexes
    {
        get {
            List<int> indexReturn = new();
            for (int i = 0; i < _gameSettings.MaxLevel; i++)
            {
                int rand = _random.GetInt(_validIndexes.Count);
                indexReturn.Add(_validIndexes[rand]);
                _validIndexes.RemoveAt(rand);
            }

            return indexReturn.ToArray();
        }
    }

    public int GetSeed { get { return _random.GetSeed; } }



    public void SetSeed(int seed)
    {
        _random = new ProceduralNumber(seed);

        // InitList
        _validIndexes.Clear();
        for (int i = 0; i < m_tiles.Length; i++)
        {
            _validIndexes.Add(i);
        }
    }

    public GameObject GetTile()
    {
        int rand = _validIndexes[_random.GetInt(_validIndexes.Count)];
        _validIndexes.Remove(rand);

        return m_tiles[rand];
    }

    #region Unity

    void Awake()
    {
        if (Instance != null)
        {
            // A second pool removes only this component, and the first instance stays.
            Destroy(this);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
        _validIndexes = new List<int>();
    }

    #endregion
}
