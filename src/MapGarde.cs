using UnityEngine;
using UnityEngine.UI;

namespace GALTEVIO
{
    /// <summary>
    /// One cell of the level list: the level's number and thumbnail; a click hands its level to the
    /// list.
    /// </summary>
    public class MapGarde : MonoBehaviour
    {
        private MapTemplate mMapTemplate;
        private ED_1Param<MapTemplate> mCallback;
        private Text mTx_Level;
        private RawImage mSp_Map;

        /// <summary>
        /// The component is added onto model itself, so the caller passes an instance that is
        /// already cloned and shown; temp may be null and be set later through SetEditMapTemplate.
        /// </summary>
        public static MapGarde Create(MapTemplate temp, RectTransform model, ED_1Param<MapTemplate> onSelect)
        {
            MapGarde garde = model.gameObject.AddComponent<MapGarde>();
            garde.mMapTemplate = temp;
            garde.mCallback = onSelect;
            return garde;
        }

        void Awake()
        {
            mTx_Level = WJUtils.FindComponent<Text>(gameObject, "lb_level");
            mSp_Map = WJUtils.FindComponent<RawImage>(gameObject, "sp_map");
            WJUtils.FindComponent<Button>(gameObject, "btn_select").onClick.AddListener(OnClickSelect);
        }

        /// <summary>
        /// Shows the level's number.
        /// </summary>
        public MapTemplate SetEditMapTemplate
        {
            set
            {
                mMapTemplate = value;
                mTx_Level.text = value == null ? string.Empty : value.MapIndex.ToString();
            }
            get { return mMapTemplate; }
        }

        /// <summary>
        /// Shows the level's thumbnail; null shows none.
        /// </summary>
        public Texture2D SetMapTexture
        {
            set { mSp_Map.texture = value; }
        }

        private void OnClickSelect()
        {
            if (mCallback != null && mMapTemplate != null)
            {
                mCallback(mMapTemplate);
            }
        }
    }
}
