/*
 * Holds a prefab reference and a cell count as public fields, with no behaviour.
 */
using UnityEngine;

public class PopulateLevelCells : MonoBehaviour
{
    public GameObject prefab;
    public int cellNum;

}
