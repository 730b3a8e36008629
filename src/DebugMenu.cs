/*
 * Builds a paged debug menu on an L5UITextList whose rows read or change game settings, save-data
 * fields, scene objects or the screen resolution. Each page is an array of DebugItem built on
 * demand by a GetDebugMenuList_ method, and TouchContentsChangeList makes it the current list,
 * sends its ids to the list and asks for a redraw. The list then calls UpdateListContents for each
 * row, which forwards to the item's draw delegate. That delegate stores the item on the row's
 * L5UITextListContents, so OnTouchEvent can later find it and forward the touch to the item's
 * touch delegate. Boolean rows toggle on click and integer rows change on click or horizontal
 * drag, both through ContentsTextCheckParam getters and setters, and only the first component
 * instance stays alive.
 */
using UnityEngine;
using System;

/// <summary>デバッグメニューロジック</summary>
public class DebugMenu : MonoBehaviour
{
    /// <summary>
    /// One entry of the inspector list that the resolution page turns into a row. The row label is
    /// x + "x" + y, e.g. "1280x720".
    /// </summary>
    [Serializable]
    public class Resolution
    {
        public int x;
        public int y;
    }

    /// <summary>
    /// Getter/setter bundle that lets one generic row handler read and write any value. Bool rows
    /// use GetParam, SetParam and optionally GetParamString; int rows also need GetParamView for
    /// the label and use Min and Max to clamp edits. GetParam and GetParamView may differ in units:
    /// the high-score row displays the raw score but edits it in steps of 100.
    /// </summary>
    public class ContentsTextCheckParam<T>
    {
        public Func<T> GetParamView;		//画面表示用
        public Func<T> GetParam;            //作業用
        public Func<string> GetParamString;
        public Action<T> SetParam;
        /// <summary>
        /// Inclusive bounds applied after every int edit, by click or drag; the drag branch returns
        /// early when they are equal.
        /// </summary>
        public T Min;                       // 入力補助用
        public T Max;
    }

    [SerializeField]
    private L5UITextList m_ui_text_list;    /// 参照メニュー
    [SerializeField]
    private bool m_close_at_start;			/// 開始時に自分を閉じるフラグ
    /// <summary>
    /// Inspector entries offered on the resolution page, in order; each becomes one row and is
    /// attached to that row as its contents_param.
    /// </summary>
    [SerializeField]
    private Resolution[] m_resolution_list;

    /// <summary>
    /// Set only on the instance that claimed s_Instance in Awake; Start and OnDestroy read it, so a
    /// duplicate is destroyed without clearing the static reference owned by the first.
    /// </summary>
    private bool m_is_create_instance;

    /// <summary>
    /// Page the list is currently showing; row index i in the UI maps to dmCurrentList[i], so it
    /// must be replaced together with a call to SetCurrentTextList.
    /// </summary>
    private DebugItem[] dmCurrentList;          // 現在のデバッグ表示リスト
    /// <summary>
    /// Shared by every numeric row: reset to zero on each Down, then drag x deltas accumulate here
    /// and each whole m_TextNumCountAmount is turned into one step, keeping the remainder.
    /// </summary>
    private float m_TextNumDelta;               // 入力補助 累積移動量(pixel: ゴール 1.0)
    /// <summary>
    /// Pixels of horizontal drag per one-step change, computed on Down from the screen width and
    /// the row's range and clamped to 10..80; set to 9999 once a drag turns vertical.
    /// </summary>
    private float m_TextNumCountAmount;         // 入力補助 移動量

    /// <summary>
    /// タッチされた時のハンドラ
    /// </summary>
    /// <param name="_ui">メニュー</param>
    /// <param name="_go">GameObject</param>
    /// <returns></returns>
    private delegate bool FuncDrawContents(L5UITextList _ui, GameObject _go, DebugItem _dbg_item);
    /// <summary>
    /// Receives the list the event came from, the event data and the touched row's item, so one
    /// method can serve many rows through contents_param.
    /// </summary>
    private delegate void FuncTouchContents(L5UITextList _ui, L5UITextList.OperateParam _prm, DebugItem _dbg_item);

    /// <summary>
    /// デバッグ項目
    /// </summary>
    private class DebugItem
    {
        /// <summary>
        /// Sent to the list as the row key by SetCurrentTextList; pages number their value rows
        /// with it, headers use "!0" and each page's last row uses "99".
        /// </summary>
        public string id;
        public string text;
        /// <summary>
        /// Called whenever the row is drawn; every draw method here also stores this item on the
        /// row so touches can find it.
        /// </summary>
        public FuncDrawContents draw_contents;
        /// <summary>
        /// May be null, as for page headers; OnTouchEvent then ignores touches on that row.
        /// </summary>
        public FuncTouchContents touch_contents;
        /// <summary>
        /// Handler-specific data: a ContentsTextCheckParam&lt;bool&gt; or &lt;int&gt; for value
        /// rows, a Resolution for resolution rows, null otherwise; each handler casts it back to
        /// the type it expects.
        /// </summary>
        public System.Object contents_param;

        public DebugItem(string _id, string _text, FuncDrawContents _dlg, FuncTouchContents _touch_dlg, System.Object _prm)
        {
            id = _id;
            text = _text;
            draw_contents = _dlg;
            touch_contents = _touch_dlg;
            contents_param = _prm;
        }
    }

    #region Instance
    /// <summary>
    /// Instance that owns the menu; set by the first Awake and cleared only by that same instance's
    /// OnDestroy.
    /// </summary>
    static private DebugMenu s_Instance = null;

    /// <summary>アクセスインスタンス生成</summary>
    private void Awake()
    {
        // A second DebugMenu leaves its flag false here and builds nothing; its Start then
        // destroys its GameObject.
        if (s_Instance != null)
        {
            return;
        }

        s_Instance = this;
        m_is_create_instance = true;

        // Starts on the top page; dmCurrentList must hold a page before the list calls
        // UpdateListContents, which indexes into it.
        dmCurrentList = GetDebugMenuList_TopPage();
        SetCurrentTextList();

        // From here the list drives drawing and touch handling through UpdateListContents and
        // OnTouchEvent.
        m_ui_text_list.UpdateUIListContentColume = UpdateListContents;
        m_ui_text_list.OnOperationEvent = OnTouchEvent;

        // Closes the panel only after the page, the ids and both callbacks are in place.
        if ( m_close_at_start ) {
            m_ui_text_list.ClosePanel( true );
        }
    }
    private void Start()
    {
        if (!m_is_create_instance)
        {
            // Runs on a copy whose Awake found s_Instance already set, removing its whole
            // GameObject.
            DestroyImmediate(gameObject);
        }
    }
    private void OnDestroy()
    {
        // Only the owning instance clears the static, so destroying a rejected duplicate leaves
        // the live menu registered.
        if (m_is_create_instance)
        {
            s_Instance = null;
            m_is_create_instance = false;
        }
    }
    #endregion

    /// <summary>選択リスト更新 </summary>
    private void SetCurrentTextList()
    {
        // Only ids go to the list; the visible label is written later by each item's draw
        // delegate, for example "[○] " followed by the item's text.
        string[] ary = new string[dmCurrentList.Length];

        for(int i = 0;i < dmCurrentList.Length;i++)
        {
            ary[i] = dmCurrentList[i].id;
        }

        m_ui_text_list.SetListText(ary);
    }

    /// <summary>
    /// リスト項目更新
    /// </summary>
    /// <param name="_ui"></param>
    /// <param name="go"></param>
    /// <param name="index"></param>
    /// <param name="title"></param>
    /// <returns></returns>
    private bool UpdateListContents(L5UITextList _ui, GameObject go, int index, string title)
    {
        // index is the row position, which matches dmCurrentList because SetCurrentTextList sent
        // the ids in the same order.
        DebugItem dbg_item = dmCurrentList[index];

        // Returns the draw delegate's result; every draw method here returns true.
        return dbg_item.draw_contents(_ui, go, dbg_item);
    }

    /// <summary>
    /// リストのダウン、アップハンドラ
    /// </summary>
    /// <param name="_ui"></param>
    /// <param name="_prm"></param>
    /// <param name="_go"></param>
    private void OnTouchEvent(L5UITextList _ui, L5UITextList.OperateParam _prm, GameObject _go)
    {
        // The touched row's DebugItem comes from ContentsData, which only the draw delegates set,
        // so a row must have been drawn before a touch on it can be handled.
        L5UITextListContents contents = _go.GetComponent<L5UITextListContents>();
        DebugItem dbg_item = contents.ContentsData as DebugItem;

        if (dbg_item.touch_contents != null)
        {
            // Passes the serialized list rather than _ui, so handlers reached through here act on
            // m_ui_text_list.
            dbg_item.touch_contents(m_ui_text_list, _prm, dbg_item);
        }
    }

    #region メニューリスト初期化

    /// <summary>
    /// デバッグメニート　トップページ
    /// </summary>
    /// <returns></returns>
    private DebugItem[] GetDebugMenuList_TopPage()
    {
        // Each navigation handler reacts only to Click, ignoring Down and Drag, and builds its
        // target page anew on every visit.
        FuncTouchContents dg_system = delegate(L5UITextList _ui, L5UITextList.OperateParam _prm, DebugItem _dbg_item)
        {
            if (_prm.opEvent == L5UITextList.OperateEvent.Click)
            {
                TouchContentsChangeList(_ui, GetDebugMenuList_System());
            }
        };

        FuncTouchContents dg_save_data = delegate(L5UITextList _ui, L5UITextList.OperateParam _prm, DebugItem _dbg_item)
        {
            if (_prm.opEvent == L5UITextList.OperateEvent.Click)
            {
                TouchContentsChangeList(_ui, GetDebugMenuList_SaveData());
            }
        };

        FuncTouchContents dg_puzzle = delegate(L5UITextList _ui, L5UITextList.OperateParam _prm, DebugItem _dbg_item)
        {
            if (_prm.opEvent == L5UITextList.OperateEvent.Click)
            {
                TouchContentsChangeList(_ui, GetDebugMenuList_Puzzle());
            }
        };

        FuncTouchContents dg_object_view = delegate(L5UITextList _ui, L5UITextList.OperateParam _prm, DebugItem _dbg_item)
        {
            if (_prm.opEvent == L5UITextList.OperateEvent.Click)
            {
                TouchContentsChangeList(_ui, GetDebugMenuList_Object());
            }
        };

        FuncTouchContents dg_resolution = delegate(L5UITextList _ui, L5UITextList.OperateParam _prm, DebugItem _dbg_item)
        {
            if (_prm.opEvent == L5UITextList.OperateEvent.Click)
            {
                TouchContentsChangeList(_ui, GetDebugMenuList_Resolution());
            }
        };

        FuncTouchContents dg_close = delegate (L5UITextList _ui, L5UITextList.OperateParam _prm, DebugItem _dbg_item)
        {
            if (_prm.opEvent == L5UITextList.OperateEvent.Click)
            {
                // Only closes the panel; dmCurrentList stays on the top page.
                _ui.ClosePanel( true );
            }
        };

        // The header row has no touch handler, so clicking it does nothing.
        DebugItem[] ary_config_menu = new DebugItem[] {
            new DebugItem("!0", "【デバッグメニュー】", DrawContentsText, null, null)
            , new DebugItem("1", "システム ⇒", DrawContentsText, dg_system, null)
            , new DebugItem("2", "セーブデータ ⇒", DrawContentsText, dg_save_data, null)
            , new DebugItem("3", "パズル ⇒", DrawContentsText, dg_puzzle, null)
            , new DebugItem("4", "オブジェクト ⇒", DrawContentsText, dg_object_view, null)
            , new DebugItem("5", "解像度 ⇒", DrawContentsText, dg_resolution, null)
            , new DebugItem("99", "メニューを閉じる", DrawContentsText, dg_close, null)
        };

        return ary_config_menu;
    }

    /// <summary>
    /// デバッグメニュー　システム設定
    /// </summary>
    /// <returns></returns>
    private DebugItem[] GetDebugMenuList_System()
    {
        // No GetParamView is set because bool rows never call it. The row reads whether the FPS
        // counter is active in the hierarchy but writes its own active flag, so an inactive parent
        // keeps it reading false.
        ContentsTextCheckParam<bool> param_fps =
            new ContentsTextCheckParam<bool>()
            {
                GetParam = () => { return FpsCounter.Instance.gameObject.activeInHierarchy; },
                SetParam = (x) => { FpsCounter.Instance.gameObject.SetActive(x); },
            };

        // Edits the BGM master volume as an integer 0..10: a volume of 0.5 shows and edits as 5,
        // and setting 5 writes 0.5.
        ContentsTextCheckParam<int> param_bgm_vol =
            new ContentsTextCheckParam<int>()
            {
                GetParamView = () => { return (int)(SoundManager.MasterVolumeBGM * 10.0f); },
                GetParam = () => { return (int)(SoundManager.MasterVolumeBGM * 10.0f); },
                SetParam = (x) => { SoundManager.MasterVolumeBGM = x * 0.1f; },
                Min = 0,
                Max = 10,
            };

        // Reads as true while BGM is not playing, so the mark shows when playback is stopped.
        ContentsTextCheckParam<bool> param_bgm_stop =
            new ContentsTextCheckParam<bool>()
            {
                GetParam = () => {
                    return !SoundManager.IsPlayingBGM();
                },
                SetParam = (x) => {
                    // The passed value is ignored: the setter pauses if BGM is playing and resumes
                    // otherwise, which lines up with the negated value TouchContentsTextCheck
                    // passes.
                    if (SoundManager.IsPlayingBGM())
                    {
                        SoundManager.PauseBGM();
                    }
                    else
                    {
                        SoundManager.ResumeBGM();
                    }
                },
            };

        FuncTouchContents dg_top = delegate(L5UITextList _ui, L5UITextList.OperateParam _prm, DebugItem _dbg_item) {
            if (_prm.opEvent == L5UITextList.OperateEvent.Click)
            {
                TouchContentsChangeList(_ui, GetDebugMenuList_TopPage());
            }
        };

        // ctr numbers the value rows 1, 2, 3 in order; the header and back rows keep fixed ids.
        int ctr = 0;
        DebugItem[] ary =
        {
            new DebugItem("!0", "【⇒ システム】", DrawContentsText, null, null),
            new DebugItem((++ctr).ToString(), "FPS表示", DrawContentsTextCheck, TouchContentsTextCheck, param_fps),
            new DebugItem((++ctr).ToString(), "BGMボリューム", DrawContentsTextNum, TouchContentsTextNum, param_bgm_vol),
            new DebugItem((++ctr).ToString(), "BGM一時停止", DrawContentsTextCheck, TouchContentsTextCheck, param_bgm_stop),
            new DebugItem("99", "デバッグメニューへ戻る", DrawContentsText, dg_top, null),
        };

        return ary;
    }

    /// <summary>
    /// デバッグメニュー　セーブデータ
    /// </summary>
    /// <returns></returns>
    private DebugItem[] GetDebugMenuList_SaveData()
    {
        ContentsTextCheckParam<bool> param_tutorial =
            new ContentsTextCheckParam<bool>()
            {
                GetParam = () => { return SaveData.Instance.m_tutorial_view; },
                SetParam = (x) => { SaveData.Instance.m_tutorial_view = x; },
            };

        // Turning BGM on or off also snaps the master BGM volume to 1.0 or 0.0, replacing any
        // level set on the system page.
        ContentsTextCheckParam<bool> param_bgm =
            new ContentsTextCheckParam<bool>()
            {
                GetParam = () => { return SaveData.Instance.m_bgm_enable; },
                SetParam = (x) => {
                    SaveData.Instance.m_bgm_enable = x;
                    SoundManager.MasterVolumeBGM = x ? 1.0f : 0.0f;
                },
            };

        // Writes the save flag and the sound manager's SE flag together so the two stay in step.
        ContentsTextCheckParam<bool> param_se =
            new ContentsTextCheckParam<bool>()
            {
                GetParam = () => { return SaveData.Instance.m_se_enable; },
                SetParam = (x) => {
                    SaveData.Instance.m_se_enable = x;
                    SoundManager.SetSEEnable(x);
                },
            };

        // Range 0..1000 for both clicks and drags.
        ContentsTextCheckParam<int> param_clear_count =
            new ContentsTextCheckParam<int>()
            {
                GetParamView = () => { return SaveData.Instance.m_clear_count; },
                GetParam = () => { return SaveData.Instance.m_clear_count; },
                SetParam = (x) => { SaveData.Instance.m_clear_count = x; },
                Min = 0,
                Max = 1000,
            };

        ContentsTextCheckParam<int> param_combo_max =
            new ContentsTextCheckParam<int>()
            {
                GetParamView = () => { return SaveData.Instance.m_combo_max; },
                GetParam = () => { return SaveData.Instance.m_combo_max; },
                SetParam = (x) => { SaveData.Instance.m_combo_max = x; },
                Min = 0,
                Max = 1000,
            };

        // Displayed raw but edited in units of 100: a stored 12345 reads as 123, one step up
        // writes 12400, so the first edit drops the last two digits; Max 99000 caps the stored
        // score at 9,900,000.
        ContentsTextCheckParam<int> param_score_max =
            new ContentsTextCheckParam<int>()
            {
                GetParamView = () => { return SaveData.Instance.m_score_max; },
                GetParam = () => { return SaveData.Instance.m_score_max / 100; },
                SetParam = (x) => { SaveData.Instance.m_score_max = (x) * 100; },
                Min = 0,
                Max = 99000,
            };

        FuncTouchContents dg_chara_open = delegate (L5UITextList _ui, L5UITextList.OperateParam _prm, DebugItem _dbg_item)
        {
            if (_prm.opEvent == L5UITextList.OperateEvent.Click)
            {
                TouchContentsChangeList(_ui, GetDebugMenuList_CharaOpen());
            }
        };

        FuncTouchContents dg_chara_clear = delegate (L5UITextList _ui, L5UITextList.OperateParam _prm, DebugItem _dbg_item)
        {
            if (_prm.opEvent == L5UITextList.OperateEvent.Click)
            {
                TouchContentsChangeList(_ui, GetDebugMenuList_CharaClear());
            }
        };

        FuncTouchContents dg_top = delegate (L5UITextList _ui, L5UITextList.OperateParam _prm, DebugItem _dbg_item)
        {
            if (_prm.opEvent == L5UITextList.OperateEvent.Click)
            {
                TouchContentsChangeList( _ui, GetDebugMenuList_TopPage() );
            }
        };

        int ctr = 0;
        DebugItem[] ary =
        {
            new DebugItem("!0", "【⇒ セーブデータ】", DrawContentsText, null, null),
            new DebugItem((++ctr).ToString(), "チュートリアルを見たか", DrawContentsTextCheck, TouchContentsTextCheck, param_tutorial),
            new DebugItem((++ctr).ToString(), "BGMを鳴らすか", DrawContentsTextCheck, TouchContentsTextCheck, param_bgm),
            new DebugItem((++ctr).ToString(), "SEを鳴らすか", DrawContentsTextCheck, TouchContentsTextCheck, param_se ),
            new DebugItem((++ctr).ToString(), "パズルのクリア回数", DrawContentsTextNum, TouchContentsTextNum, param_clear_count ),
            new DebugItem((++ctr).ToString(), "コンボの最大数", DrawContentsTextNum, TouchContentsTextNum, param_combo_max ),
            new DebugItem((++ctr).ToString(), "ハイスコア", DrawContentsTextNum, TouchContentsTextNum, param_score_max ),
            new DebugItem((++ctr).ToString(), "キャラ開示設定 ⇒", DrawContentsText, dg_chara_open, null),
            new DebugItem((++ctr).ToString(), "キャラクリア回数 ⇒", DrawContentsText, dg_chara_clear, null),
            new DebugItem("99", "デバッグメニューへ戻る", DrawContentsText, dg_top, null),
        };

        return ary;
    }

    /// <summary>
    /// デバッグメニュー　キャラ開示状態
    /// </summary>
    /// <returns></returns>
    private DebugItem[] GetDebugMenuList_CharaOpen()
    {

        // Each row is bound to a fixed index 0..4 of m_chara_enable, so that array needs at least
        // five entries or a getter throws when the page is drawn.
        ContentsTextCheckParam<bool> param_0 =
            new ContentsTextCheckParam<bool>()
            {
                GetParam = () => { return SaveData.Instance.m_chara_enable[0]; },
                SetParam = (x) => { SaveData.Instance.m_chara_enable[0] = x; },
            };

        ContentsTextCheckParam<bool> param_1 =
            new ContentsTextCheckParam<bool>()
            {
                GetParam = () => { return SaveData.Instance.m_chara_enable[1]; },
                SetParam = (x) => { SaveData.Instance.m_chara_enable[1] = x; },
            };

        ContentsTextCheckParam<bool> param_2 =
            new ContentsTextCheckParam<bool>()
            {
                GetParam = () => { return SaveData.Instance.m_chara_enable[2]; },
                SetParam = (x) => { SaveData.Instance.m_chara_enable[2] = x; },
            };

        ContentsTextCheckParam<bool> param_3 =
            new ContentsTextCheckParam<bool>()
            {
                GetParam = () => { return SaveData.Instance.m_chara_enable[3]; },
                SetParam = (x) => { SaveData.Instance.m_chara_enable[3] = x; },
            };

        ContentsTextCheckParam<bool> param_4 =
            new ContentsTextCheckParam<bool>()
            {
                GetParam = () => { return SaveData.Instance.m_chara_enable[4]; },
                SetParam = (x) => { SaveData.Instance.m_chara_enable[4] = x; },
            };

        // The back row on this page returns to the save-data page, not the top page.
        FuncTouchContents dg_save_data = delegate (L5UITextList _ui, L5UITextList.OperateParam _prm, DebugItem _dbg_item)
        {
            if (_prm.opEvent == L5UITextList.OperateEvent.Click)
            {
                TouchContentsChangeList(_ui, GetDebugMenuList_SaveData());
            }
        };

        int ctr = 0;
        DebugItem[] ary =
        {
            new DebugItem("!0", "【⇒ キャラ開示】", DrawContentsText, null, null),
            new DebugItem((++ctr).ToString(), "ジバニャン", DrawContentsTextCheck, TouchContentsTextCheck, param_0),
            new DebugItem((++ctr).ToString(), "トゲニャン", DrawContentsTextCheck, TouchContentsTextCheck, param_1),
            new DebugItem((++ctr).ToString(), "ワルニャン", DrawContentsTextCheck, TouchContentsTextCheck, param_2),
            new DebugItem((++ctr).ToString(), "ロボニャン", DrawContentsTextCheck, TouchContentsTextCheck, param_3),
            new DebugItem((++ctr).ToString(), "ブシニャン", DrawContentsTextCheck, TouchContentsTextCheck, param_4),
            new DebugItem("99", "セーブメニューへ戻る", DrawContentsText, dg_save_data, null),
        };

        return ary;
    }

    /// <summary>
    /// デバッグメニュー　キャラクリア回数
    /// </summary>
    /// <returns></returns>
    private DebugItem[] GetDebugMenuList_CharaClear()
    {

        // Same fixed indices 0..4 as the open-state page, here into m_chara_clear_num, each
        // clamped to 0..1000.
        ContentsTextCheckParam<int> param_0 =
            new ContentsTextCheckParam<int>()
            {
                GetParamView = () => { return SaveData.Instance.m_chara_clear_num[0]; },
                GetParam = () => { return SaveData.Instance.m_chara_clear_num[0]; },
                SetParam = (x) => { SaveData.Instance.m_chara_clear_num[0] = x; },
                Min = 0,
                Max = 1000,
            };

        ContentsTextCheckParam<int> param_1 =
            new ContentsTextCheckParam<int>()
            {
                GetParamView = () => { return SaveData.Instance.m_chara_clear_num[1]; },
                GetParam = () => { return SaveData.Instance.m_chara_clear_num[1]; },
                SetParam = (x) => { SaveData.Instance.m_chara_clear_num[1] = x; },
                Min = 0,
                Max = 1000,
            };

        ContentsTextCheckParam<int> param_2 =
            new ContentsTextCheckParam<int>()
            {
                GetParamView = () => { return SaveData.Instance.m_chara_clear_num[2]; },
                GetParam = () => { return SaveData.Instance.m_chara_clear_num[2]; },
                SetParam = (x) => { SaveData.Instance.m_chara_clear_num[2] = x; },
                Min = 0,
                Max = 1000,
            };

        ContentsTextCheckParam<int> param_3 =
            new ContentsTextCheckParam<int>()
            {
                GetParamView = () => { return SaveData.Instance.m_chara_clear_num[3]; },
                GetParam = () => { return SaveData.Instance.m_chara_clear_num[3]; },
                SetParam = (x) => { SaveData.Instance.m_chara_clear_num[3] = x; },
                Min = 0,
                Max = 1000,
            };

        ContentsTextCheckParam<int> param_4 =
            new ContentsTextCheckParam<int>()
            {
                GetParamView = () => { return SaveData.Instance.m_chara_clear_num[4]; },
                GetParam = () => { return SaveData.Instance.m_chara_clear_num[4]; },
                SetParam = (x) => { SaveData.Instance.m_chara_clear_num[4] = x; },
                Min = 0,
                Max = 1000,
            };

        FuncTouchContents dg_save_data = delegate (L5UITextList _ui, L5UITextList.OperateParam _prm, DebugItem _dbg_item)
        {
            if (_prm.opEvent == L5UITextList.OperateEvent.Click)
            {
                TouchContentsChangeList(_ui, GetDebugMenuList_SaveData());
            }
        };

        int ctr = 0;
        DebugItem[] ary =
        {
            new DebugItem("!0", "【⇒ キャラクリア回数】", DrawContentsText, null, null),
            new DebugItem((++ctr).ToString(), "ジバニャン", DrawContentsTextNum, TouchContentsTextNum, param_0),
            new DebugItem((++ctr).ToString(), "トゲニャン", DrawContentsTextNum, TouchContentsTextNum, param_1),
            new DebugItem((++ctr).ToString(), "ワルニャン", DrawContentsTextNum, TouchContentsTextNum, param_2),
            new DebugItem((++ctr).ToString(), "ロボニャン", DrawContentsTextNum, TouchContentsTextNum, param_3),
            new DebugItem((++ctr).ToString(), "ブシニャン", DrawContentsTextNum, TouchContentsTextNum, param_4),
            new DebugItem("99", "セーブメニューへ戻る", DrawContentsText, dg_save_data, null),
        };

        return ary;
    }

    /// <summary>
    /// デバッグメニュー　パズル設定
    /// </summary>
    /// <returns></returns>
    private DebugItem[] GetDebugMenuList_Puzzle()
    {
        // Puzzle rows write DebugParam statics directly and touch no save data.
        ContentsTextCheckParam<bool> param_edit =
            new ContentsTextCheckParam<bool>()
            {
                GetParam = () => { return DebugParam.PuzzleEditMode; },
                SetParam = (x) => { DebugParam.PuzzleEditMode = x; }
            };

        ContentsTextCheckParam<bool> param_endless =
            new ContentsTextCheckParam<bool>()
            {
                GetParam = () => { return DebugParam.PuzzleEndless; },
                SetParam = (x) => { DebugParam.PuzzleEndless = x; }
            };

        ContentsTextCheckParam<bool> param_bonus_time =
            new ContentsTextCheckParam<bool>()
            {
                GetParam = () => { return DebugParam.PuzzleForceBonusTime; },
                SetParam = (x) => { DebugParam.PuzzleForceBonusTime = x; }
            };

        ContentsTextCheckParam<bool> param_shuffle =
            new ContentsTextCheckParam<bool>()
            {
                GetParam = () => { return DebugParam.PuzzleForceShuffle; },
                SetParam = (x) => { DebugParam.PuzzleForceShuffle = x; }
            };

        // Range 0..200; on a 1280-pixel-wide screen a Down gives 1280 / 200 = 6 pixels per step,
        // clamped up to 10.
        ContentsTextCheckParam<int> param_TimeProgressOfs =
            new ContentsTextCheckParam<int>()
            {
                GetParamView = () => { return DebugParam.PuzzleProgressOfs; },
                GetParam = () => { return DebugParam.PuzzleProgressOfs; },
                SetParam = (x) => { DebugParam.PuzzleProgressOfs = x; },
                Min = 0,
                Max = 200,
            };

        // With a range of 10000 the per-step distance computes to 0 on any screen narrower than
        // that and is clamped to 10, so each 10 pixels of drag moves the rate by one.
        ContentsTextCheckParam<int> param_HpDecrementRate =
            new ContentsTextCheckParam<int>()
            {
                GetParamView = () => { return DebugParam.PuzzleHPDecrementRate; },
                GetParam = () => { return DebugParam.PuzzleHPDecrementRate; },
                SetParam = (x) => { DebugParam.PuzzleHPDecrementRate = x; },
                Min = 0,
                Max = 10000,
            };

        FuncTouchContents dg_top = delegate(L5UITextList _ui, L5UITextList.OperateParam _prm, DebugItem _dbg_item) {
            if (_prm.opEvent == L5UITextList.OperateEvent.Click)
            {
                TouchContentsChangeList(_ui, GetDebugMenuList_TopPage());
            }
        };

        int ctr = 0;
        DebugItem[] ary =
        {
            new DebugItem("!0", "【⇒ パズル】", DrawContentsText, null, null ),
            new DebugItem((++ctr).ToString(), "エディットモード", DrawContentsTextCheck, TouchContentsTextCheck, param_edit ),
            new DebugItem((++ctr).ToString(), "エンドレスモード", DrawContentsTextCheck, TouchContentsTextCheck, param_endless ),
            new DebugItem((++ctr).ToString(), "強制ボーナスタイム", DrawContentsTextCheck, TouchContentsTextCheck, param_bonus_time ),
            new DebugItem((++ctr).ToString(), "強制シャッフル", DrawContentsTextCheck, TouchContentsTextCheck, param_shuffle ),
            new DebugItem((++ctr).ToString(), "経過時間オフセット", DrawContentsTextNum, TouchContentsTextNum, param_TimeProgressOfs ),
            new DebugItem((++ctr).ToString(), "体力減少速度倍率(％)", DrawContentsTextNum, TouchContentsTextNum, param_HpDecrementRate ),
            new DebugItem("99", "デバッグメニューへ戻る", DrawContentsText, dg_top, null),
        };

        return ary;
    }

    /// <summary>
    /// デバッグメニュー　オブジェクトスイッチ
    /// </summary>
    /// <returns></returns>
    private DebugItem[] GetDebugMenuList_Object()
    {
        // Lists the current scene root and all its descendants, inactive ones included because of
        // the true argument; the root's own Transform is in the result too, so one row can switch
        // off the whole scene.
        GameObject root = LocalSceneManager.Instance.Current;
        Transform[] ary_transform = root.GetComponentsInChildren<Transform>(true);

        // ctr here is the object count, not a row counter.
        int ctr = ary_transform.GetLength(0);
        ContentsTextCheckParam<bool>[] ary_param = new ContentsTextCheckParam<bool>[ctr];

        for (int i = 0; i < ctr; i++)
        {
            // A per-iteration copy of i, so each closure reads its own transform instead of
            // sharing the loop variable, which ends at ctr.
            int n = i;

            // Uses activeSelf, so a child under an inactive parent still shows its own flag.
            ary_param[n] = new ContentsTextCheckParam<bool>()
            {
                GetParam = () => { return ary_transform[n].gameObject.activeSelf; },
                SetParam = (x) => { ary_transform[n].gameObject.SetActive(x); }
            };
        }

        FuncTouchContents dg_top = delegate(L5UITextList _ui, L5UITextList.OperateParam _prm, DebugItem _dbg_item)
        {
            if (_prm.opEvent == L5UITextList.OperateEvent.Click)
            {
                TouchContentsChangeList(_ui, GetDebugMenuList_TopPage());
            }
        };

        // One header, one row per object and one back row: for 3 objects the array has 5 entries,
        // with the objects at 1..3 and the back row at 4.
        DebugItem[] ary = new DebugItem[ctr + 2];

        ary[0] = new DebugItem("!0", "【⇒ オブジェクト】", DrawContentsText, null, null);
        for (int i = 0; i < ctr; i++)
        {
            string text = ary_transform[i].gameObject.name;

            // Row ids start at "0" here even though the object rows sit at indices 1 and up.
            ary[i + 1] = new DebugItem(i.ToString(), text, DrawContentsTextCheck, TouchContentsTextCheck, ary_param[i]);
        }
        ary[ctr + 1] = new DebugItem("99", "デバッグメニューへ戻る", DrawContentsText, dg_top, null);

        return ary;
    }

    /// <summary>
    /// デバッグメニュー　解像度切替え
    /// </summary>
    /// <returns></returns>
    private DebugItem[] GetDebugMenuList_Resolution()
    {
        // Shared by every resolution row; the Resolution to apply comes from the touched item's
        // contents_param.
        FuncTouchContents dg_change_resolution = delegate (L5UITextList _ui, L5UITextList.OperateParam _prm, DebugItem _dbg_item)
        {
            if (_prm.opEvent == L5UITextList.OperateEvent.Click)
            {
                // The cast relies on contents_param being the Resolution attached below.
                Resolution res = (Resolution)_dbg_item.contents_param;
                Debug.Log("Change Resolution:" + res.x.ToString() + "x" + res.y.ToString());
                // Requests full screen, using the width and height from the entry.
                Screen.SetResolution(res.x, res.y, true);
            }
        };

        FuncTouchContents dg_top = delegate (L5UITextList _ui, L5UITextList.OperateParam _prm, DebugItem _dbg_item)
        {
            if (_prm.opEvent == L5UITextList.OperateEvent.Click)
            {
                TouchContentsChangeList(_ui, GetDebugMenuList_TopPage());
            }
        };

        // No header row on this page: entries 0..n-1 are resolutions and entry n is the back row,
        // so an empty inspector list yields only the back row.
        DebugItem[] ary = new DebugItem[m_resolution_list.Length + 1];

        for(int i = 0;i < m_resolution_list.Length;i++)
        {
            string text = m_resolution_list[i].x.ToString() + "x" + m_resolution_list[i].y.ToString();

            ary[i] = new DebugItem(i.ToString(), text, DrawContentsText, dg_change_resolution, m_resolution_list[i]);
        }

        ary[m_resolution_list.Length] = new DebugItem("99", "デバッグメニューへ戻る", DrawContentsText, dg_top, null);

        return ary;
    }

    #endregion

    #region コンテンツ表示
    /// <summary>
    /// コンテンツをテキスト単語表示
    /// </summary>
    /// <param name="_ui">UI資源</param>
    /// <param name="_go">_goコンテンツ資源</param>
    /// <returns></returns>
    private bool DrawContentsText(L5UITextList _ui, GameObject _go, DebugItem _dbg_item)
    {
        // Plain label row that writes the item's text unchanged.
        UILabel label = _go.GetComponent<UILabel>();
        label.text = _dbg_item.text;

        L5UITextListContents contents = _go.GetComponent<L5UITextListContents>();
        // Binding the item here is what lets OnTouchEvent recover it from the row later.
        contents.ContentsData = _dbg_item;

        return true;
    }

    /// <summary>
    /// デバッグメニュー表示カット変更
    /// </summary>
    /// <param name="_list"></param>
    private void TouchContentsChangeList( L5UITextList _ui, DebugItem[] _list )
    {
        // Replacing the list, resending the ids and then calling UpdateList makes the list redraw
        // with the new page's rows, each through UpdateListContents.
        dmCurrentList = _list;
        SetCurrentTextList();

        _ui.UpdateList();
    }

    /// <summary>
    /// コンテンツ　BoleanToText
    /// </summary>
    /// <param name="_ui"></param>
    /// <param name="_go"></param>
    /// <param name="_dbg_item"></param>
    /// <returns></returns>
    private bool DrawContentsTextCheck(L5UITextList _ui, GameObject _go, DebugItem _dbg_item)
    {
        // The as-cast yields null for items whose param is not a bool bundle, and the label then
        // shows "[null]".
        ContentsTextCheckParam<bool> param = _dbg_item.contents_param as ContentsTextCheckParam<bool>;

        string str = "null";
        if(param != null)
        {
            if (param.GetParamString != null)
            {
                // A GetParamString, when set, takes precedence over the default marks; no page
                // here sets one.
                str = param.GetParamString();
            }
            else
            {
                // ○ for true, － for false, giving for example "[○] " before the row text.
                str = (param.GetParam()) ? "○" : "－";
            }
        }

        UILabel label = _go.GetComponent<UILabel>();
        label.text = "[" + str + "] " + _dbg_item.text;

        L5UITextListContents contents = _go.GetComponent<L5UITextListContents>();
        contents.ContentsData = _dbg_item;

        return true;
    }

    /// <summary>
    /// true/falseの反転
    /// </summary>
    /// <param name="_ui"></param>
    /// <param name="_prm"></param>
    /// <param name="_dbg_item"></param>
    private void TouchContentsTextCheck(L5UITextList _ui, L5UITextList.OperateParam _prm, DebugItem _dbg_item)
    {
        // Rows without a bool bundle are ignored, and only Click toggles.
        ContentsTextCheckParam<bool> param = _dbg_item.contents_param as ContentsTextCheckParam<bool>;

        if (param == null)
        {
            return;
        }

        if ( _prm.opEvent == L5UITextList.OperateEvent.Click )
        {
            // Writes the negation of the current value, then refreshes the list text so the mark
            // follows the new state.
            param.SetParam(!param.GetParam());
            _ui.UpdateListText();
        }
    }

    /// <summary>
    /// 項目をドラッグすると数字を変える
    /// </summary>
    /// <param name="_ui"></param>
    /// <param name="_go"></param>
    /// <param name="_dbg_item"></param>
    /// <returns></returns>
    private bool DrawContentsTextNum(L5UITextList _ui, GameObject _go, DebugItem _dbg_item)
    {
        // Int rows fall back to "[0]" when the param is missing.
        ContentsTextCheckParam<int> param = _dbg_item.contents_param as ContentsTextCheckParam<int>;

        string str = "0";

        if (param != null)
        {
            if(param.GetParamString != null)
            {
                str = param.GetParamString();
            }
            else
            {
                // Uses GetParamView, not GetParam, so a row whose edit units differ from its
                // display, like the high score, shows the real value.
                str = param.GetParamView().ToString();
            }
        }

        UILabel label = _go.GetComponent<UILabel>();
        label.text = "[" + str + "] " + _dbg_item.text;

        L5UITextListContents contents = _go.GetComponent<L5UITextListContents>();
        contents.ContentsData = _dbg_item;

        return true;
    }

    /// <summary>
    /// ドラッグによるInc/Dec - In:Descrease/Increase
    /// </summary>
    /// <param name="_ui"></param>
    /// <param name="_prm"></param>
    /// <param name="_dbg_item"></param>
    private void TouchContentsTextNum(L5UITextList _ui, L5UITextList.OperateParam _prm, DebugItem _dbg_item)
    {
        ContentsTextCheckParam<int> param = _dbg_item.contents_param as ContentsTextCheckParam<int>;

        if (param == null)
        {
            return;
        }

        // The working value in edit units; every branch below starts from it.
        int val = param.GetParam();

        if (_prm.opEvent == L5UITextList.OperateEvent.Drag)
        {
            // A zero-width range cannot change, so drags are ignored.
            if (param.Max == param.Min)
            {
                return;
            }

            // A drag that is more vertical than horizontal and longer than 20 pixels is not used
            // for editing: the step distance is set to 9999, so the rest of this press adds no
            // steps until the next Down resets it.
            if (Mathf.Abs(_prm.deltaDrag.normalized.x) < Mathf.Abs(_prm.deltaDrag.normalized.y) &&
                _prm.deltaDrag.magnitude > 20.0f
                )
            {
                m_TextNumCountAmount = 9999.0f;
                return;
            }

            // Worked example with 80 pixels per step: an accumulated 170 gives two increments and
            // leaves 10; -90 gives one decrement and leaves -10.
            m_TextNumDelta += _prm.deltaDrag.x;
            while (m_TextNumDelta > m_TextNumCountAmount)
            {
                ++val;
                m_TextNumDelta -= m_TextNumCountAmount;
            }
            while (m_TextNumDelta < -m_TextNumCountAmount)
            {
                --val;
                m_TextNumDelta += m_TextNumCountAmount;
            }
            // Clamping comes after stepping, so a long drag past either end stops at Min or Max
            // while the accumulator keeps only its remainder.
            if (val < param.Min) { val = param.Min; }
            if (val > param.Max) { val = param.Max; }

            // Called on every horizontal drag event, even when val has not changed.
            param.SetParam(val);
            _ui.UpdateListText();
        }
        else if (_prm.opEvent == L5UITextList.OperateEvent.Down)
        {
            // Screen.width and the range are both int, so this is integer division before
            // conversion to float: a 1280-wide screen over range 10 gives 128, clamped to 80, and
            // over range 1000 gives 1, clamped to 10.
            float amount = Screen.width / (param.Max - param.Min);
            if( amount < 10.0f ) { amount = 10.0f; }
            if (amount > 80.0f) { amount = 80.0f; }

            m_TextNumCountAmount = amount;
            // Each press starts a fresh accumulation, clearing leftovers and the 9999 lock from a
            // previous vertical drag.
            m_TextNumDelta = 0.0f;
        }
        else if (_prm.opEvent == L5UITextList.OperateEvent.Click)
        {
            // Click position picks the direction: on a 1280-wide screen a touch at x 700 adds one
            // and a touch at x 600 subtracts one.
            if (_prm.lastTouch.x > Screen.width * 0.5f)
            {
                ++val;
            }
            else
            {
                --val;
            }
            if (val < param.Min) { val = param.Min; }
            if (val > param.Max) { val = param.Max; }

            param.SetParam(val);
            _ui.UpdateListText();
        }
    }
    #endregion
}
