/*
 * Builds and runs an answer sheet for an interactive video. On creation it reads the current
 * answer file's sheets from the video play page data. It then fills the view with one title per
 * sheet and one option per question, drawing both from two reusable pools. RefreshView walks the
 * sheets in order, keeps a single option index across all of them, and parks leftover pooled
 * objects under the pool node afterwards. OnShow turns the view to the console plane's rotation
 * and reports the block as shown. OnSubmit checks every pooled option's IsPass, then either warns
 * and reports a retry, or closes the view and tells the play page to play the ending.
 */
using System.Collections.Generic;
using ValleTra;
using ValleTra.YKUI;
using DG.Tweening;
using IVG;
using IVG.Protocol.Origin;
using UnityEngine;
public class InteractionProblemView : YKBaseView
{
    private InteractionProblemBehaviour _view;
    private YKVideoPlayPageData _pageData;
    private IVRAnswerFileData _answerData;
    private AnswerSheetsInfo[] _answerSheets;
    private IVGStatisticInterface _inter;
    private IVGBlackCatResourceInterface _resManager;

    private Vector3 _startPos = new Vector3(-175.6f, -19.81f, 0);

    private Vector3 _nowPos = Vector3.zero;
    /// <summary>
    /// Pool of title instances; entry i is reused for sheet i on each rebuild.
    /// </summary>
    private List<InteractionProblemOptionTitle> _titleList = new List<InteractionProblemOptionTitle>();
    /// <summary>
    /// Pool of option instances, indexed by a running count of options over all sheets, so the
    /// options of a later sheet follow every option of the sheets before it.
    /// </summary>
    private List<InteractionProblemOptionItem> optionList = new List<InteractionProblemOptionItem>();
    public override void OnCreate()
    {
        OnCreateWithUIAlign();
        // The behaviour on the view's root supplies every widget reference used below, so it must
        // be read before the buttons are wired.
        _view = viewTransform.GetComponent<InteractionProblemBehaviour>();
        _view._submitBtn.SetOnSelected(null, OnSubmit);
        _view._overItem.OnOver += OnOver;
        _view._overItem.OnOut += OnOut;
        // The as cast gives null if the page data is of another type; the chained reads below
        // assume the video play page already holds an answer file for the current interaction.
        _pageData = YkDataManager.GetInstance().GetPageData(YKPageType.YKVideoPlayPage) as YKVideoPlayPageData;
        _answerData = _pageData.CurVideoDataProvider.InteractCenter.GetCurAnswerFileData.mOriginAnswerFileData;
        _answerSheets = _answerData.sheets;
        _inter = _pageData.GetStatisticInterface;
        _resManager = _pageData.GetBlackCatResourceInterface;
        _view._submitBtn.SetOnOver(null, OnSubmitOver);
        _view._submitBtn.SetOnOut(null, OnSubmitOut);
        // RefreshView reads _answerSheets, _inter and _resManager, so it has to run after they are
        // set.
        RefreshView();
    }

    /// <summary>
    /// Hover highlight for the submit icon: it fades to full opacity in 0.1 seconds, and
    /// OnSubmitOut fades it back to 0.6.
    /// </summary>
    void OnSubmitOver(object obj)
    {
        _view._submitIcon.DOFade(1, 0.1f);
    }

    void OnSubmitOut(object obj)
    {
        _view._submitIcon.DOFade(0.6f, 0.1f);
    }
    /// <summary>
    /// Raises the whole sheet to full opacity while the pointer is over _overItem; OnOut dims it to
    /// half.
    /// </summary>
    void OnOver()
    {
        _view._canvasGroup.alpha = 1;
    }
    void OnOut()
    {
        _view._canvasGroup.alpha = 0.5f;
    }
    public override void OnShow(ViewData data)
    {
        // The rotation is set before activation so the sheet appears already facing the current
        // console plane.
        RefreshPosition();
        viewGameobject.SetActive(true);
        YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlockWithBlackCat("answer_sheet", _inter.getAid(), _inter.getSqpid(), _inter.getIamvid(), _inter.getHd_type());
    }

    //刷新位置
    public void RefreshPosition()
    {
        // Without page data there is no rotation to copy, so the view keeps its current
        // orientation.
        if (_pageData == null)
        {
            DordatorLog.LogInfo("InteractionProblemView", "_pageData is null");
            return;
        }
        DordatorLog.LogInfo("InteractionProblemView", string.Format("_pageData.CurConsolePlaneRotation:{0}",_pageData.CurConsolePlaneRotation));
        viewTransform.rotation = _pageData.CurConsolePlaneRotation;
    }

    /// <summary>
    /// 刷新ui视图
    /// </summary>
    void RefreshView()
    {
        // Layout is paused while children are reparented and re-enabled once at the end, so the
        // layout group rebuilds one time for the whole sheet.
        _view._LayoutGroup.enabled = false;
        int i = 0;
        int j = 0;
        List<string> answerList = new List<string>();
        _nowPos = _startPos;
        for (i = 0; i < _answerSheets.Length; i++)
        {
            // The title is taken from the pool before the ids check, so a skipped sheet still
            // occupies pool slot i.
            InteractionProblemOptionTitle title = SpawnProblemItem(i);
            AnswerSheetsInfo answerSheet = _answerSheets[i];
            AnswerAnswerInfo answer = answerSheet.answer;
            // A sheet whose answer has no ids gets no options; none of its questions are added.
            if (string.IsNullOrEmpty(answer.ids))
            {
                LogError(string.Format("answer id = ({0}) have empty ids .will remove this problem",answerSheet.sheetId));
                continue;
            }
            //清理存储list
            answerList.Clear();
            //将答案中id 分割
            answerList.AddRange(answer.ids.Split(','));
            //设置题目ui
            title.InitProblem(answerSheet, answerList.Count > 1, i);
            //设置位置
            title.CacheTransform.SetParent(_view._contentNode);
            title.CacheTransform.localScale = Vector3.one;
            title.CacheTransform.localRotation = Quaternion.identity;
            // Scale, rotation and position are reset after reparenting so pooled objects do not
            // carry values from their previous parent.
            title.CacheTransform.localPosition = Vector3.zero;

            _nowPos += Vector3.down * title.TitleHeight;
            // One OrderData object is shared by every option of this sheet, so order state written
            // through one option is seen by all the others.
            OrderData orderData = new OrderData();
            orderData.currentOrder = -1;
            orderData.totalOrder = answerList.Count;
            for (int k = 0; k < answerSheet.questions.Length; k++)
            {
                InteractionProblemOptionItem item = SpawnOptionItem(j);
                AnswerQuestionsInfo question = answerSheet.questions[k];
                ProblemType problemType;

                // The type is chosen per sheet: more than one correct id with isorder 1 gives
                // OrderMul, more than one otherwise gives CommonMul, and a single id gives Single.
                if (answerList.Count > 1)
                {
                    if (answerSheet.answer.isorder == 1)
                    {
                        problemType = ProblemType.OrderMul;
                    }
                    else
                    {
                        problemType = ProblemType.CommonMul;
                    }
                }
                else
                {
                    problemType = ProblemType.Single;
                }

                // Each option gets whether its id is among the correct ids and its position there;
                // with ids "a,c", option c gets true and 1, while option b gets false and -1 from
                // IndexOf.
                item.SetOptionData(question, answerList.Contains(question.id), problemType, answerSheet.sheetId, answerList.IndexOf(question.id), orderData, _pageData.CurVideoDataProvider.GetMediaTvId.ToString(), _inter, _resManager);
                item.CacheTransform.SetParent(title.GroupTransform);
                item.CacheTransform.localScale = Vector3.one;
                item.CacheTransform.localRotation = Quaternion.identity;
                item.CacheTransform.localPosition = Vector3.zero;
                // j keeps counting across sheets, so after the loop it equals the number of
                // options handed out.
                j++;
            }


            _nowPos += Vector3.down * ((answerSheet.questions.Length / 3) * 42);
        }
        // Titles from index i+1 on and options from index j on go back under the pool node,
        // hidden.
        DespawnProblemItem(i+1);
        DespawnOptionItem(j);
        _view._LayoutGroup.enabled = true;
    }
    /// <summary>
    /// 获取一个标题
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    InteractionProblemOptionTitle SpawnProblemItem(int index)
    {
        // A title already in the pool is reactivated; otherwise the template is switched on only
        // for the Instantiate call, so the clone starts active while the template stays hidden.
        InteractionProblemOptionTitle result = null;
        if (index < _titleList.Count)
        {
            result = _titleList[index];
            result.CacheGameObject.SetActive(true);
        }
        else
        {
            _view._questionTitle.CacheGameObject.SetActive(true);
            GameObject go = UnityEngine.Object.Instantiate(_view._questionTitle.CacheGameObject);
            result = go.GetComponent<InteractionProblemOptionTitle>();
            _titleList.Add(result);
            _view._questionTitle.CacheGameObject.SetActive(false);
        }
        return result;
    }
    /// <summary>
    /// 回收标题
    /// </summary>
    /// <param name="index"></param>
    void DespawnProblemItem(int index)
    {
        // Hides every title from index onward and parks it under the pool node; entries stay in
        // _titleList for later reuse.
        for (; index < _titleList.Count; index++)
        {
            _titleList[index].CacheTransform.SetParent(_view._poolNode);
            _titleList[index].CacheGameObject.SetActive(false);
        }
    }

    InteractionProblemOptionItem SpawnOptionItem(int index)
    {
        // Reuses the option at index if the pool has one, else clones the template the same way as
        // SpawnProblemItem and appends it, so consecutive calls keep index equal to the entry's
        // position.
        InteractionProblemOptionItem result = null;
        if (index < optionList.Count)
        {
            result = optionList[index];
        }
        else
        {
            _view._optionItem.CacheGameObject.SetActive(true);
            GameObject go = UnityEngine.Object.Instantiate(_view._optionItem.CacheGameObject);
            result = go.GetComponent<InteractionProblemOptionItem>();
            _view._optionItem.CacheGameObject.SetActive(false);
            optionList.Add(result);
        }
        return result;
    }
    /// <summary>
    /// 回收标选项
    /// </summary>
    /// <param name="index"></param>
    void DespawnOptionItem(int index)
    {
        for (; index < optionList.Count; index++)
        {
            optionList[index].CacheTransform.SetParent(_view._poolNode);
            optionList[index].CacheGameObject.SetActive(false);
            // ResetOption is called on each parked option so its state is cleared before any later
            // reuse.
            optionList[index].ResetOption();

        }
    }
    public override string AbName
    {
        get { return "yk_interaction"; }
    }

    public override string AssetName
    {
        get { return "interactionProblem"; }
    }


    public override void OnHide()
    {
        // The null check makes OnHide do nothing when there is no view object.
        if (viewGameobject != null)
        {
            viewGameobject.SetActive(false);
        }
    }

    public override void OnKill()
    {
        // Only the pool lists are cleared here, and then the base OnKill runs.
        _titleList.Clear();
        optionList.Clear();
        base.OnKill();
    }

    public void OnSubmit(object obj)
    {
        // Every pooled option is checked, and the first one whose IsPass is false stops the
        // submit.
        for (int a = 0; a < optionList.Count; a++)
        {
            if (!optionList[a].IsPass)
            {         
                // A failed submit is reported without the interact end video id, unlike the
                // passing path below.
                YKStatisticMgr.GetInstance().GetStatisticBase().OnIVGRseatClickWithoutIVGR(RPAGE.Current_RPAGE, "answer_sheet", "submit", _inter.getAid(), _inter.getSqpid(), _inter.getIamvid(), _inter.getHd_type());
             

                // The alert's callback reports the tryAgain click on the waring_alter block; the
                // alert itself is reported as shown right after it opens.
                YKViewHelper.ShowCommonAlert((object obj1) =>
                {
                    YKStatisticMgr.GetInstance().GetStatisticBase().OnIVGRseatClickWithoutIVGR(RPAGE.Current_RPAGE, "waring_alter", "tryAgain", _inter.getAid(), _inter.getSqpid(), _inter.getIamvid(), _inter.getHd_type());
                }
              , "回答错误，不要遗漏剧情中的任何细节","我再想想",string.Empty);
                YKStatisticMgr.GetInstance().GetStatisticBase().OnShowBlockWithBlackCat("waring_alter", _inter.getAid(), _inter.getSqpid(), _inter.getIamvid(), _inter.getHd_type());
                return;
            }
        }

        //填写动作交互点
        YKStatisticMgr.GetInstance().GetStatisticBase().OnIVGRseatClick(RPAGE.Current_RPAGE, "answer_sheet", "submit", _inter.getAid(), _inter.getInteractEndVideoId(), _inter.getSqpid(), _inter.getIamvid(), _inter.getHd_type());

        // Once all options pass, the toast shows, the view hides, and the play page is told
        // through MessageKey.InteractivePlayEndTv to play the ending.
        new Toast(YKPageType.None).Show("你似乎找到了真相，结局即将揭晓", false, ToastStyleEnum.Normal);
        HideView(ViewType);
        YKPageManager.GetInstance().GetYKPage<YKVideoPlayPage>(YKPageType.YKVideoPlayPage).SendMessageToCacheView(new UIMessageData(MessageKey.InteractivePlayEndTv));
    }



    /// <summary>
    /// Plain record of one option choice: the problem, the chosen option, whether it is selected,
    /// and its order.
    /// </summary>
    public class OptionSelectData
    {
        public string problemId;
        public string selectOptionId;
        public bool isSelect;
        public int order;
    }

    /// <summary>
    /// Set per sheet in RefreshView from the number of correct ids and the isorder flag.
    /// </summary>
    public enum ProblemType
    {
        Single,//单选
        CommonMul,//多选
        OrderMul//排序
    }

    /// <summary>
    /// Order counter for one sheet; RefreshView starts currentOrder at -1 and sets totalOrder to
    /// the number of correct ids.
    /// </summary>
    public class OrderData
    {
        public int totalOrder;
        public int currentOrder;
    }


    private void Log(string content)
    {
        DordatorLog.LogDebug(YKDebugLogPrefix.s_ivgAnswerModule, content);
    }

    /// <summary>
    /// Errors go under the answer module's log prefix, as for the sheets with empty ids that
    /// RefreshView skips.
    /// </summary>
    private void LogError(string content)
    {
        DordatorLog.LogError(YKDebugLogPrefix.s_ivgAnswerModule, content);
    }
}
