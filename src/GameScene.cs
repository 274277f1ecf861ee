/*
 * Scene startup script that caps the frame rate, starts background music, fits the camera to the
 * canvas height, then opens the home panel under the canvas.
 */
using UnityEngine;

public class GameScene : PBase {

    void Awake() {
        Application.targetFrameRate = 60;
    }
    void Start() {
        Common.PlayBackground("BGM:bg");
        GameObject canvasGameObject = GameObject.Find("Canvas");
        RectTransform canvasRect = canvasGameObject.GetComponent<RectTransform>();
        // Scales size 5 by canvas height over 2048; for example, a 1024-tall canvas gives 2.5.
        float orthographicSize = 5f * canvasRect.sizeDelta.y / 2048f;
        GameObject.Find("Main Camera").GetComponent<Camera>().orthographicSize = orthographicSize;
        PanelManager.Create<Panel.Home>("UI/Prefab/Home", canvasGameObject, null);
    }

    // Update is called once per frame
    void Update() {

    }
}
