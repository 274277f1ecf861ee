/*
 * Options panel shared by the map piece editors. SuperOnAwake looks up its buttons, angle fields,
 * line-width slider and motion fields by child name, and SuperOnStart shows the subset that
 * EditorTypr calls for and wires their listeners. User input becomes calls on public delegate
 * fields, which the owning editor subscribes to, and text that fails to parse raises nothing. When
 * editing ends, the field text is cleared and the value moves into the placeholder, so the field
 * shows the current value while holding no text. The ChangeInput and UpdateLabel methods let the
 * owner set those placeholders from outside.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EditorLis : EffectWidget
{
    /// <summary>
    /// Raised with the parsed angle from the first or second angle field on every edit that parses,
    /// not only when editing ends.
    /// </summary>
    public ED_Void_F ED_ChangeRectObj_01;
    public ED_Void_F ED_ChangeRectObj_02;
    /// <summary>
    /// Raised with 1 or -1 after the direction button has flipped ValueDirection_01.
    /// </summary>
    public ED_Void_I ED_SetDirection_01;
    public ED_Void_F ED_ChangeLineWidth;
    public ED_Void ED_Centered;
    public ED_Void ED_Mirroring;

    public ED_Void_I ED_ChangeDirection;
    public ED_Void_F ED_ChangedSpeed;
    public ED_Void_F ED_ChangeTime;

    /// <summary>
    /// Read once in SuperOnStart, so changing it later does not change which controls are visible.
    /// </summary>
    public EditMapEditor.TagerType EditorTypr;
    private RectTransform DestroyLine;
    private RectTransform Copy;
    private RectTransform Centered;
    private RectTransform Mirroring;
    private RectTransform SetAngle_01;
    private RectTransform SetAngle_02;
    private RectTransform LineWidth;

    private RectTransform SetRotate;
    private RectTransform SetMove;
    private Button Btn_Centered;
    private Button Btn_Mirroring;
    private InputField Input_Angle_01;
    private InputField Input_Angle_02;
    private Button Btn_SetDirection_01;
    //线宽
    private Slider Slider_LineWidth;

    private InputField Input_SetRotate_Direction;
    private InputField Input_SetRotate_Time;
    private InputField Input_SetMove_Speed;


    public string EditorName = string.Empty;
    /// <summary>
    /// Starts at 0, so the first click on the direction button sets it to -1, because only -1 flips
    /// to 1.
    /// </summary>
    private int ValueDirection_01;
    protected override void SuperOnAwake()
    {
        DestroyLine = WJUtils.FindComponent<RectTransform>(gameObject, "DestroyLine");
        Copy = WJUtils.FindComponent<RectTransform>(gameObject, "Copy");
        Centered = WJUtils.FindComponent<RectTransform>(gameObject, "Centered");
        Mirroring = WJUtils.FindComponent<RectTransform>(gameObject, "Mirroring");
        SetAngle_01 = WJUtils.FindComponent<RectTransform>(gameObject, "SetAngle_01");
        SetAngle_02 = WJUtils.FindComponent<RectTransform>(gameObject, "SetAngle_02");
        LineWidth = WJUtils.FindComponent<RectTransform>(gameObject, "LineWidth");

        SetRotate= WJUtils.FindComponent<RectTransform>(gameObject, "SetRotate");
        SetMove= WJUtils.FindComponent<RectTransform>(gameObject, "SetMove");

        // Centered, Mirroring and LineWidth are each looked up twice on the same child name, once
        // as a RectTransform and once as a control.
        Btn_Centered = WJUtils.FindComponent<Button>(gameObject, "Centered");
        Btn_Mirroring = WJUtils.FindComponent<Button>(gameObject, "Mirroring");
        Input_Angle_01 = WJUtils.FindComponent<InputField>(gameObject, "Input_Angle_01");
        Input_Angle_02 = WJUtils.FindComponent<InputField>(gameObject, "Input_Angle_02");
        Btn_SetDirection_01 = WJUtils.FindComponent<Button>(gameObject, "SetDirection_01");
        Slider_LineWidth = WJUtils.FindComponent<Slider>(gameObject, "LineWidth");

        Input_SetRotate_Direction= WJUtils.FindComponent<InputField>(gameObject, "Rotate_direction");
        Input_SetRotate_Time= WJUtils.FindComponent<InputField>(gameObject, "Rotate_time");
        Input_SetMove_Speed= WJUtils.FindComponent<InputField>(gameObject, "Move_speed");

    }
    protected override void SuperOnStart()
    {
        // Optional controls are hidden first and each case re-enables what its kind needs. Kinds
        // without a case keep centring, mirroring, delete and copy, but get no angle field.
        SetAngle_01.gameObject.SetActive(false);
        SetAngle_02.gameObject.SetActive(false);
        Btn_SetDirection_01.gameObject.SetActive(false);
        LineWidth.gameObject.SetActive(false);
        // The rotation and motion groups stay visible only for SolidObj.
        if (EditorTypr != EditMapEditor.TagerType.SolidObj)
        {
            SetRotate.gameObject.SetActive(false);
            SetMove.gameObject.SetActive(false);
        }
        switch (EditorTypr)
        {
            case EditMapEditor.TagerType.Trajectory:
                SetAngle_01.gameObject.SetActive(true);
                LineWidth.gameObject.SetActive(true);
                break;
            case EditMapEditor.TagerType.SolidObj:
                SetAngle_01.gameObject.SetActive(true);
                break;
            case EditMapEditor.TagerType.NoDraw:
                SetAngle_01.gameObject.SetActive(true);
                break;
            case EditMapEditor.TagerType.Tips:
                Btn_Centered.gameObject.SetActive(false);
                Btn_Mirroring.gameObject.SetActive(false);
                break;
            case EditMapEditor.TagerType.TipsArc:
                SetAngle_01.gameObject.SetActive(true);
                break;
            case EditMapEditor.TagerType.Portal:
                SetAngle_01.gameObject.SetActive(true);
                SetAngle_02.gameObject.SetActive(true);
                break;
            case EditMapEditor.TagerType.AirFan:
                SetAngle_01.gameObject.SetActive(true);
                break;
            case EditMapEditor.TagerType.Rocket:
                SetAngle_01.gameObject.SetActive(true);
                break;
            case EditMapEditor.TagerType.Conveyor:
                SetAngle_01.gameObject.SetActive(true);
                SetAngle_02.gameObject.SetActive(true);
                break;
            case EditMapEditor.TagerType.Antigravity:
                SetAngle_01.gameObject.SetActive(true);
                break;
            case EditMapEditor.TagerType.Rubber:
                SetAngle_01.gameObject.SetActive(true);
                break;
            // Coin piles lose delete and copy and get both angle fields; Common.SetString is then
            // called on this panel with two string ids.
            case EditMapEditor.TagerType.FallCoin:
                DestroyLine.gameObject.SetActive(false);
                Copy.gameObject.SetActive(false);
                SetAngle_01.gameObject.SetActive(true);
                SetAngle_02.gameObject.SetActive(true);
                Common.SetString(gameObject, "@1086", "@1096");
                break;
            case EditMapEditor.TagerType.Pig:
                DestroyLine.gameObject.SetActive(false);
                Copy.gameObject.SetActive(false);
                SetAngle_01.gameObject.SetActive(true);
                break;
            case EditMapEditor.TagerType.Fix:
                SetAngle_01.gameObject.SetActive(true);
                break;
        }
        //手动添加事件
        Btn_Centered.onClick.AddListener(OnClickCentered);
        // Listeners are added only in SuperOnStart, so the panel raises no events before its start
        // has run.
        Btn_Mirroring.onClick.AddListener(OnClickMirroring);
        Input_Angle_01.onValueChanged.AddListener(OnValueChanged01);
        Input_Angle_01.onEndEdit.AddListener(OnEndEdit01);
        Input_Angle_02.onValueChanged.AddListener(OnValueChanged02);
        Input_Angle_02.onEndEdit.AddListener(OnEndEdit02);
        Btn_SetDirection_01.onClick.AddListener(OnClickDirection01);
        Slider_LineWidth.onValueChanged.AddListener(OnClicLineWidth);

        Input_SetRotate_Direction.onValueChanged.AddListener(OnDirectionChanged);
        Input_SetRotate_Direction.onEndEdit.AddListener(OnEndEditDirection);
        Input_SetRotate_Time.onValueChanged.AddListener(OnTimeChanged);
        Input_SetRotate_Time.onEndEdit.AddListener(OnEndEditTime);
        Input_SetMove_Speed.onValueChanged.AddListener(OnSpeedChanged);
        Input_SetMove_Speed.onEndEdit.AddListener(OnEndEditSpeed);
    }

    #region 运动方向
    /// <summary>
    /// Accepts integers only, so text such as "1.5" or "-" raises nothing, while the time and speed
    /// fields accept decimals.
    /// </summary>
    void OnDirectionChanged(string arg0)
    {
        int direction = 0;
        if (int.TryParse(arg0, out direction))
        {
            if (ED_ChangeDirection != null)
            {
                ED_ChangeDirection(direction);
            }
        }
    }

    void OnEndEditDirection(string arg0)
    {
        // Clearing the text fires onValueChanged with an empty string, which fails to parse and so
        // raises nothing; the entered value survives only as the placeholder.
        Input_SetRotate_Direction.text = string.Empty;
        Input_SetRotate_Direction.ForceLabelUpdate();
 
        UpdateLabelDirection(arg0);
    }

    public void UpdateLabelDirection(string input)
    {
        // The Placeholder child is found by name on each call; it shows the value once the field
        // is empty.
        WJUtils.FindComponent<Text>(Input_SetRotate_Direction.gameObject, "Placeholder").text = input + string.Empty;
    }
    #endregion

    #region 运动时间事件
    void OnTimeChanged(string arg0)
    {
        float time = 0;
        if (float.TryParse(arg0, out time))
        {
            if (ED_ChangeTime != null)
            {
                ED_ChangeTime(time);
            }
        }
    }

    void OnEndEditTime(string arg0)
    {
        Input_SetRotate_Time.text = string.Empty;
        Input_SetRotate_Time.ForceLabelUpdate();

        UpdateLabelTime(arg0);
    }
    public void UpdateLabelTime(string input)
    {
        WJUtils.FindComponent<Text>(Input_SetRotate_Time.gameObject, "Placeholder").text = input + string.Empty;
    }
    #endregion

    #region 速度事件
    void OnSpeedChanged(string arg0)
    {
        float speed = 0;
        if (float.TryParse(arg0, out speed))
        {
            if (ED_ChangedSpeed != null)
            {
                ED_ChangedSpeed(speed);
            }
        }
    }

    void OnEndEditSpeed(string arg0)
    {
        Input_SetMove_Speed.text = string.Empty;
        Input_SetMove_Speed.ForceLabelUpdate();
        UpdateLabelSpeed(arg0);
    }
    public void UpdateLabelSpeed(string input)
    {
        WJUtils.FindComponent<Text>(Input_SetMove_Speed.gameObject, "Placeholder").text = input + string.Empty;
    }
    #endregion

    /// <summary>
    /// Fires on every keystroke that parses, so typing "45" sends 4 and then 45 to the owner.
    /// </summary>
    void OnValueChanged01(string arg0)
    {
        float angle = 0;
        if (float.TryParse(arg0, out angle))
        {
            if (ED_ChangeRectObj_01 != null)
            {
                ED_ChangeRectObj_01(angle);
            }
        }
    }

    /// <summary>
    /// Shows a value in the placeholder without touching the field text, so no change event is
    /// raised.
    /// </summary>
    public void ChangeInput01(float input)
    {
        WJUtils.FindComponent<Text>(Input_Angle_01.gameObject, "Placeholder").text = input + string.Empty;
    }

    void OnEndEdit01(string arg0)
    {
        Input_Angle_01.text = string.Empty;
        Input_Angle_01.ForceLabelUpdate();

        // Keeps the text exactly as typed, even if it did not parse, so "abc" becomes the
        // placeholder although no angle was sent.
        WJUtils.FindComponent<Text>(Input_Angle_01.gameObject, "Placeholder").text = arg0 + string.Empty;
    }
    void OnValueChanged02(string arg0)
    {
        float angle = 0;
        if (float.TryParse(arg0, out angle))
        {
            if (ED_ChangeRectObj_02 != null)
            {
                ED_ChangeRectObj_02(angle);
            }
        }
    }
    public void ChangeInput02(float input)
    {
        WJUtils.FindComponent<Text>(Input_Angle_02.gameObject, "Placeholder").text = input + string.Empty;
    }
    void OnEndEdit02(string arg0)
    {
        Input_Angle_02.text = string.Empty;
        Input_Angle_02.ForceLabelUpdate();

        WJUtils.FindComponent<Text>(Input_Angle_02.gameObject, "Placeholder").text = arg0 + string.Empty;
    }
    /// <summary>
    /// Shows the "true" child for 1 and the "false" child for -1, and any other value hides both.
    /// The value is stored only when the button was found.
    /// </summary>
    public void SetDirection01(int direction)
    {
        if (Btn_SetDirection_01 != null)
        {
            WJUtils.FindComponent<RectTransform>(Btn_SetDirection_01.gameObject, "false").gameObject.SetActive(direction == -1);
            WJUtils.FindComponent<RectTransform>(Btn_SetDirection_01.gameObject, "true").gameObject.SetActive(direction == 1);

            ValueDirection_01 = direction;
        }
    }
    /// <summary>
    /// Flips -1 to 1 and any other value to -1, then reports the new value.
    /// </summary>
    void OnClickDirection01()
    {
        if (ValueDirection_01 == -1)
        {
            SetDirection01(1);
        }
        else
        {
            SetDirection01(-1);
        }
        ED_SetDirection_01(ValueDirection_01);
    }
    void OnClickCentered()
    {
        if (ED_Centered != null)
        {
            ED_Centered();
        }
    }
    void OnClickMirroring()
    {
        if (ED_Mirroring != null)
        {
            ED_Mirroring();
        }
    }
    /// <summary>
    /// Forwards the slider value unchanged on every change, including each step of a drag.
    /// </summary>
    void OnClicLineWidth(float arg0)
    {
        if (ED_ChangeLineWidth != null)
        {
            ED_ChangeLineWidth(arg0);
        }
    }
}
