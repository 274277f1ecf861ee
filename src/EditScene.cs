/*
 * On load, instantiates two edit prefabs under the scene object named "Canvas", naming them, with
 * "Adaptive" left inactive.
 */
using UnityEngine;

public class EditScene : MonoBehaviour
{
    private void Awake()
    {
        Common.InstantiateDump("UI/Prefab/Edit/Edit_MapLis", GameObject.Find("Canvas")).name = "Edit_MapLis";
        var obj = Common.InstantiateDump("UI/Prefab/Edit/Adaptive", GameObject.Find("Canvas"));
        obj.name = "Adaptive";
        obj.gameObject.SetActive(false);
    }
}
