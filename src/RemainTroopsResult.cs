/*
 * Passes seven remaining-piece counts to seven RemainTroopsCount rows in the order King, Si, Shun,
 * Car, Horse, Soilder, Cannon; counts needs at least seven entries.
 */
using UnityEngine;

public class RemainTroopsResult : MonoBehaviour
{

    [SerializeField] RemainTroopsCount[] counts;

    public void SetCounts(int remainKing, int remainSi, int remainShun, int remainCar,
                          int remainHorse, int remainSoilder, int remainCannon)
    {
        counts[0].SetCount(remainKing);
        counts[1].SetCount(remainSi);
        counts[2].SetCount(remainShun);
        counts[3].SetCount(remainCar);
        counts[4].SetCount(remainHorse);
        counts[5].SetCount(remainSoilder);
        counts[6].SetCount(remainCannon);
    }

}
