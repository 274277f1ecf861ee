/*
 * One editable point of a track. Two input fields set the X and Y of TrackPos, and a delete button
 * removes the row. An edit that changes a coordinate notifies the owner through OnEditTrack.
 * Deletion reports TrackIndex and the last position through OnDestroy and then destroys the
 * object, and no code here writes TrackPos back into the field text.
 */
using UnityEngine;
using UnityEngine.UI;

public class EditorTrackModel : MonoBehaviour {

    public int TrackIndex;
    public ED_2Param<int, Vector2> OnDestroy;
    public ED_Void OnEditTrack;

    public Vector2 TrackPos;
    private float Input_X;
    private float Input_Y;
    // Use this for initialization
    private void Start()
    {
        WJUtils.FindComponent<InputField>(gameObject, "Input_X").onEndEdit.AddListener(EditTrackX);
        WJUtils.FindComponent<InputField>(gameObject, "Input_Y").onEndEdit.AddListener(EditTrackY);
        WJUtils.FindComponent<Button>(gameObject, "Btn_Delete").onClick.AddListener(OnClickDestroy);
    }

    /// <summary>
    /// Empty or non-numeric text leaves the point as it is. Only X is taken from the field; Y
    /// stays as TrackPos has it.
    /// </summary>
    private void EditTrackX(string pos_X)
    {
        float _x = 0;
        // An unchanged value raises nothing; for example, entering 3 when TrackPos.x is already 3
        // causes no edit.
        if (float.TryParse(pos_X, out _x) && TrackPos.x != _x)
        {
            Input_X = _x;
            TrackPos = new Vector2(Input_X, TrackPos.y);
            if (OnEditTrack != null)
            {
                OnEditTrack();
            }
        }
    }
    private void EditTrackY(string pos_Y)
    {
        float _y = 0;
        // Follows the same rule as X: only Y is replaced, and re-entering the current Y raises no
        // edit.
        if (float.TryParse(pos_Y, out _y) && TrackPos.y != _y)
        {
            Input_Y = _y;
            TrackPos = new Vector2(TrackPos.x, Input_Y);
            if (OnEditTrack != null)
            {
                OnEditTrack();
            }
        }
    }
    private void OnClickDestroy()
    {
        if (OnDestroy != null)
        {
            // The callback runs before Destroy, so the owner still receives the index and
            // position; Unity applies Destroy at the end of the frame.
            OnDestroy(TrackIndex, TrackPos);
        }
        Destroy(gameObject);
    }
}
