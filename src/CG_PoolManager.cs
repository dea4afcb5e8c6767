/*
 * Builds an endless road by recycling fixed pools of road pieces, pickup items and traffic
 * vehicles. Start shuffles the item and piece pools, places one piece at StartSpawn and chains
 * StartPiecesAmount more. Each SpawnNewPiece call moves the next pooled piece to the previous
 * piece's NextPieceSpawn. It fills the piece's item spawns at random and places traffic up to a
 * score-based count. All three pools are used round-robin through their Latest indices.
 */
using UnityEngine;
using System;

[System.Serializable]
public class RoadPiece
{
    public Transform PieceTranform;
    public Transform NextPieceSpawn;
    public Transform[] ItemSpawns;
    public Transform[] VehicleSpawns;
}


public class CG_PoolManager : MonoBehaviour
{
    public static CG_PoolManager Instance;

    public Transform Target;
    public Transform StartSpawn;
    public Transform[] Pool_Items;
    public CG_TrafficVehicle[] Pool_TrafficVehicles;
    public RoadPiece[] Pool_RoadPieces;
    public int LatestRoadPiece;
    public int StartPiecesAmount = 3;
    public int LatestItem;
    public int LatestTrafficVehicle;

    private void Awake()
    {
        Instance = this;

    }

    void Start()
    {
        new System.Random().Shuffle(Pool_Items);
        new System.Random().Shuffle(Pool_RoadPieces);

        SpawnNewPiece(true);
        for (int i = 0; i < StartPiecesAmount; i++)
        {
            SpawnNewPiece();
        }
    }

    public void SpawnNewPiece(bool StartOveride = false)
    {
        // The spawn point is read from the current piece before the index moves on, so the new
        // piece attaches to the end of the last one placed.
        var UsedSpawnPos = Pool_RoadPieces[LatestRoadPiece].NextPieceSpawn;
        if (StartOveride)
        {
            UsedSpawnPos = StartSpawn;
        }

        LatestRoadPiece++;
        if (LatestRoadPiece >= Pool_RoadPieces.Length)
        {
            LatestRoadPiece = 0;
        }


        Pool_RoadPieces[LatestRoadPiece].PieceTranform.position = UsedSpawnPos.position;
        for (int i = 0; i < Pool_RoadPieces[LatestRoadPiece].ItemSpawns.Length; i++)
        {


            // Range(0, 100) yields 0 to 99, so 51 of 100 rolls pass and each item spawn is filled
            // about half the time. Items are reused in order, taking the oldest first.
            if (UnityEngine.Random.Range(0, 100) <= 50)
            {

                Pool_Items[LatestItem].position = Pool_RoadPieces[LatestRoadPiece].ItemSpawns[i].position;
                Pool_Items[LatestItem].gameObject.SetActive(true);
                LatestItem++;
                if (LatestItem >= Pool_Items.Length)
                {
                    LatestItem = 0;
                }
            }
        }

        // Chance starts at 1 and gains one for each threshold from 50 to 500 the score exceeds,
        // reaching at most 11; for example, a score of 120 gives 3.
        int Chance = 1;
        if (CG_EndlessManager.Instance.GameScore > 50)
        {
            Chance = Chance + 1;
        }
        if (CG_EndlessManager.Instance.GameScore > 100)
        {
            Chance = Chance + 1;
        }
        if (CG_EndlessManager.Instance.GameScore > 150)
        {
            Chance = Chance + 1;
        }
        if (CG_EndlessManager.Instance.GameScore > 200)
        {
            Chance = Chance + 1;
        }
        if (CG_EndlessManager.Instance.GameScore > 250)
        {
            Chance = Chance + 1;
        }
        if (CG_EndlessManager.Instance.GameScore > 300)
        {
            Chance = Chance + 1;
        }
        if (CG_EndlessManager.Instance.GameScore > 350)
        {
            Chance = Chance + 1;
        }
        if (CG_EndlessManager.Instance.GameScore > 400)
        {
            Chance = Chance + 1;
        }
        if (CG_EndlessManager.Instance.GameScore > 450)
        {
            Chance = Chance + 1;
        }
        if (CG_EndlessManager.Instance.GameScore > 500)
        {
            Chance = Chance + 1;
        }

        for (int i = 0; i < Pool_RoadPieces[LatestRoadPiece].VehicleSpawns.Length; i++)
        {
            if (Chance > 0)
            {
                // A spawn needs a roll above 50 - Chance*4; with Chance 3 that is 39 to 99, about
                // 61%. Each pass uses up one Chance and advances the pool index, even when the
                // vehicle there is still enabled and isn't moved.
                if (UnityEngine.Random.Range(0, 100) > 50 - (Chance * 4))
                {
                    if (!Pool_TrafficVehicles[LatestTrafficVehicle].enabled)
                    {
                        Pool_TrafficVehicles[LatestTrafficVehicle].SpawnVehicle(Pool_RoadPieces[LatestRoadPiece].VehicleSpawns[i].position, Pool_RoadPieces[LatestRoadPiece].VehicleSpawns[i].eulerAngles);
                    }
                    LatestTrafficVehicle++;
                    if (LatestTrafficVehicle >= Pool_TrafficVehicles.Length)
                    {
                        LatestTrafficVehicle = 0;
                    }
                    Chance--;
                }
            }
        }
    }
}

internal static class RandomExtensions
{
    /// <summary>
    /// Fisher–Yates shuffle in place: n counts down, and each last slot is swapped with a random
    /// index below the old n, which can be the slot itself.
    /// </summary>
    public static void Shuffle<T>(this System.Random rng, T[] array)
    {
        int n = array.Length;
        while (n > 1)
        {
            int k = rng.Next(n--);
            T temp = array[n];
            array[n] = array[k];
            array[k] = temp;
        }
    }
}
