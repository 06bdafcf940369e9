/*
 * Keeps in-memory caches of navigation pages, the content squares of their cards, feed
 * recommendations and playlists, and fills them from server requests on demand. Each Prepare
 * method first checks its cache. On a hit it calls the callback at once with 0. On a miss it
 * queues a Query method on the TVAPI thread pool, and the completion delegate installs the result
 * into the shared collections before passing the request code to the callback. The code is 1 when
 * no result tuple arrives. Get methods then read the filled caches, and Remove methods drop cards
 * before the pages that list them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using Eppy;
using ValleTra;
using static ValleTra.DordatorVideo;

public partial class ProxyServer : MonoBehaviour
{
    public void RemoveEntranceCardInPage(int pageId)
    {
        // Only the first entrance page with this id is handled. Each card id it lists goes to
        // RemoveEntranceCard. An unknown page id does nothing.
        for (int i = 0; i < _listEntrancePsPage.Count; i++)
        {
            PsPage p = _listEntrancePsPage[i];
            if (p.Id() == pageId)
            {
                List<CardItem> listCardItem = p.GetCardItemList();
                foreach (CardItem ci in listCardItem)
                {
                    RemoveEntranceCard(Convert.ToInt32(ci.cardID));
                }
                break;
            }
        }
    }

    public void RemoveAllEntranceCard()
    {
        // Clears only the card dictionary; entrance pages stay in their list.
        _dictEntrancePsCard.Clear();
    }

    public void RemoveEntrancePage(int pageId)
    {
        // Cards are removed while the page is still listed, because RemoveEntranceCardInPage finds
        // the cards through the page. Removing the page first would leave its cards in the
        // dictionary.
        RemoveEntranceCardInPage(pageId);

        for (int i = 0; i < _listEntrancePsPage.Count; i++)
        {
            if (_listEntrancePsPage[i].Id() == pageId)
            {
                _listEntrancePsPage.RemoveAt(i);
                break;
            }
        }
    }

    public void RemoveAllEntrancePage()
    {
        // Same order as RemoveEntrancePage: card entries go first, then the page list is emptied.
        RemoveAllEntranceCard();
        _listEntrancePsPage.Clear();
    }

    //Nav
    public void PrepareNavList(uint token, PrepareDoneCallback callback, int isNew = 0)
	{
        // A hit needs every cached page that has cards to be within its own cache duration. On a
        // miss the whole card dictionary is dropped and QueryNavList runs on the pool. Its
        // completion delegate replaces _listNavPsPage and forwards the request code.
        LOG("PrepareNavList");

        bool cacheValid = CheckNavListCacheValid();
        LOG("PrepareNavList:cached:" + cacheValid);
        // Both change lists are reset on every call, so after a refresh they describe only that
        // refresh.
        _listPageDeleted.Clear();
        _listPageNew.Clear();

        // NoChange runs on each cached page before any query; QueryNavList later calls Compare or
        // MarkAsNew only on the freshly built pages.
        foreach (PsPage psPage in _listNavPsPage)
        {
            psPage.NoChange();
        }

        if (!cacheValid)
        {
            // Card squares are tied to the page set, so a nav list refresh discards all cards;
            // PrepareNavCard fetches them again.
            _dictNavPsCard.Clear();

            Action<VRThreadPool.ClientHandle, VRThreadPool.TaskStatus, object> callbackThreadFor3D = delegate(VRThreadPool.ClientHandle handle, VRThreadPool.TaskStatus status, object threadReturn)
            {
                EppyTuple<int, List<PsPage>> ret2 = threadReturn as EppyTuple<int, List<PsPage>>;
                int ret = 1;
                if (ret2 != null)
                {
                    ret = ret2.Item1;
                    List<PsPage> listPage = ret2.Item2;
                    // The old list is cleared whenever a tuple arrives, even on failure. For
                    // example, code 5 leaves the nav list empty and calls callback(token, 5).
                    _listNavPsPage.Clear();
                    if (ret == 0 && listPage != null)
                        _listNavPsPage = listPage;
                }
                if (callback != null)
                    callback(token, ret);
            };
            // isNew travels as the task object; QueryNavList recovers it through ToString and
            // TryParse.
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, QueryNavList, callbackThreadFor3D, "ProxyServer:PrepareNavList", isNew);
        }
        else
        {
            if (callback != null)
                callback(token, 0);
        }
	}

    private object QueryNavList(object param)
    {
        int isNew;
        // A value that fails to parse leaves isNew at 0.
        Int32.TryParse(param.ToString(), out isNew);
        List<PsPage> arrNavPags = null;

        RequestNavList reqNav = new RequestNavList(isNew, 0);
        int retReq = reqNav.Request();

        if (retReq == 0)
        {
            NavList nav = reqNav.Response(); 

            if (nav != null && nav.data != null && nav.data.yk != null)
            {
                for (int pageIndex = 0; pageIndex < nav.data.yk.Count; pageIndex++)
                {
                    PageIndexItem page = nav.data.yk[pageIndex];
                    if (page.cards == null || page.cards.Count == 0)
                    {
                        // Decrementing the index makes the loop's ++ revisit the same slot, which
                        // now holds the next page. For pages [A,B,C] with A empty, A is removed,
                        // the index goes to -1 and then 0, and B is checked next.
                        nav.data.yk.RemoveAt(pageIndex--);
                        LOG(string.Format("QueryNavList:invalid page. Id/Name[{0}/{1}]", page.pageID, page.name));
                        continue;
                    }

                    for (int cardIndex = 0; cardIndex < page.cards.Count; cardIndex++)
                    {
                        CardItem card = page.cards[cardIndex];
                        if (WidgetModuleUtils.GetItemNum(card.module) == 0)
                        {
                            // Cards whose module yields zero items are dropped with the same index
                            // trick. A page whose cards are all dropped here is still kept, since
                            // its emptiness was checked before this filter.
                            page.cards.RemoveAt(cardIndex--);
                            LOG(string.Format("QueryNavList:invalid card module. Page/Card/module=[{0}/{1}/{2}]", page.name, card.cardID, card.module));
                        }
                    }
                }

                for (int i = 0; i < nav.data.yk.Count; i++)
                {
                    PageIndexItem page = nav.data.yk[i];
                    PsPage psPage = new PsPage(page);
                    // The list is created lazily, so it stays null when no page survives; the diff
                    // below then treats every cached page as deleted.
                    if (arrNavPags == null)
                    {
                        arrNavPags = new List<PsPage>();
                    }
                    arrNavPags.Add(psPage);
                }
            }
        }

        // An existing page counts as deleted when no fresh page has its id. A failed request or an
        // empty answer marks every existing page deleted.
        if (arrNavPags != null && arrNavPags.Count > 0)
        {
            for (int i = 0; i < _listNavPsPage.Count; i++)
            {
                PsPage existedPage = _listNavPsPage[i];
                bool match = false;
                foreach (PsPage newPage in arrNavPags)
                {
                    if (existedPage.Id() == newPage.Id())
                    {
                        match = true;
                        break;
                    }
                }
                if (!match)
                {
                    _listPageDeleted.Add(existedPage.Id());
                }
            }
        }
        else
        {
            foreach(PsPage existedPage in _listNavPsPage)
            {
                _listPageDeleted.Add(existedPage.Id());
            }
        }

        // A fresh page with a matching old id is passed the old page through Compare. One without
        // a match is marked new and its id recorded. Both lists are scanned pairwise, so cost
        // grows with old count times new count.
        if (arrNavPags != null && arrNavPags.Count > 0)
        {
            for (int i = 0; i < arrNavPags.Count; i++)
            {
                PsPage newPage = arrNavPags[i];
                bool match = false;
                foreach (PsPage existedPage in _listNavPsPage)
                {
                    if (newPage.Id() == existedPage.Id())
                    {
                        match = true;
                        newPage.Compare(existedPage);
                        break;
                    }
                }
                if (!match)
                {
                    newPage.MarkAsNew();
                    _listPageNew.Add(newPage.Id());
               }
            }
        }

        // The request code is returned even with a null list. Code 0 with no pages makes the
        // delegate clear the nav list and report success.
        return new EppyTuple<int, List<PsPage>>(retReq, arrNavPags);
    }

    private bool CheckNavListCacheValid()
    {
        // Starts as "out of date" and is cleared only when at least one page with cards is found,
        // so an empty list or a list of card-less pages is never a valid cache.
        bool isCacheOutOfDate = true;

        for (int i = 0; i < _listNavPsPage.Count; i++)
        {
            PsPage p = _listNavPsPage[i];
            // Pages without cards are ignored here rather than treated as stale.
            if (p.GetCardItemList().Count == 0) continue;

            // Age in seconds since the page was cached, compared with GetCacheDuration. For
            // durations 300 and 600 and an age of 400 s, the first page already fails and false is
            // returned.
            double time = (DateTime.Now - p._cachedTime).TotalSeconds;
            if (time > p.GetCacheDuration())
                return false;
            
            isCacheOutOfDate = false;
        }

        if (isCacheOutOfDate)
            return false;

        return true;
    }

    public List<PsPage> GetNavList()
    {
        // Returns the live list. A reference taken before a refresh is cleared by the delegate in
        // PrepareNavList, and a different list object replaces it.
        return _listNavPsPage;
    }

	public List<PsPage> GetNavList(out bool expired)
	{
		// An empty list reports not expired, although CheckNavListCacheValid treats it as invalid.
		expired = false;
		if(_listNavPsPage.Count > 0)
			expired = !CheckNavListCacheValid();
		return _listNavPsPage;
	}

    //Page
    public bool CheckNavPageCacheValid(int pageId)
    {
        // False for an unknown page id as well as for an expired page.
        bool isCacheValid = false;
        DateTime now = DateTime.Now;

        foreach (PsPage psPage in _listNavPsPage)
        {
            if (psPage.Id() == pageId)
            {
                isCacheValid = !CheckNavPageExpired(psPage);
                break;
            }

        }
        return isCacheValid;
    }

    private bool CheckNavPageExpired(PsPage page)
    {
        // A page with no cards always counts as expired, so PrepareNavPage refetches it.
        if (page.GetCardItemList().Count == 0) return true;

        double time = (DateTime.Now - page._cachedTime).TotalSeconds;
        int expireTime = page.GetCacheDuration();
        if (time > expireTime)
            return true;
        else
            return false;
    }

    private void RemoveNavPageCache(int pageId)
    {
        // Clears the squares of every cached card the page lists but keeps the card objects in the
        // dictionary. An unknown page or a null card list does nothing.
        PsPage page = GetNavPage(pageId);
        List<CardItem> cards = page == null ? null : page.GetCardItemList();
        if (cards == null)
            return;
        foreach (CardItem cardItem in cards)
        {
            if (_dictNavPsCard.ContainsKey(cardItem.cardID))
            {
                _dictNavPsCard[cardItem.cardID].ClearSquares();
            }
        }
    }

    public void RemoveCardInNavPage(int cardId)
    {
        // Removes the first matching card item from every page that lists it, and calls MarkAsNew
        // on each such page. The card dictionary entry is left alone.
        foreach (PsPage psPage in _listNavPsPage)
        {
            List<CardItem> cardItemList = psPage.GetCardItemList();
            if (cardItemList == null)
                continue;

            for (int i = 0; i < cardItemList.Count; i++)
            {
                if (cardItemList[i].cardID == cardId)
                {
                    cardItemList.RemoveAt(i);
                    psPage.MarkAsNew();
                    break;
                }
            }
        }
    }

    public void PrepareNavPage(uint token, PrepareDoneCallback callback, int pageId, int isNew = 0)
    {
        LOG("PrepareNavPage:" + pageId);

        // Same pattern as PrepareNavList, but for one page: only this page's card squares are
        // cleared, and the result is merged into the list instead of replacing it.
        bool cacheValid = CheckNavPageCacheValid(pageId);
        LOG("PrepareNavPage:cached:" + cacheValid);
        _listPageDeleted.Clear();
        _listPageNew.Clear();

        PsPage oldPsPage = GetNavPage(pageId);
        if (oldPsPage != null)
        {
            oldPsPage.NoChange();
        }

        if (!cacheValid)
        {
            // Squares are cleared before the query starts, so readers see an empty card until new
            // data is fetched.
            RemoveNavPageCache(pageId);
            Action<VRThreadPool.ClientHandle, VRThreadPool.TaskStatus, object> callbackThreadFor3D = delegate(VRThreadPool.ClientHandle handle, VRThreadPool.TaskStatus status, object threadReturn)
            {
                EppyTuple<int, PsPage> ret2 = threadReturn as EppyTuple<int, PsPage>;
                int ret = 1;
                if (ret2 != null)
                {
                    ret = ret2.Item1;
                    PsPage m = ret2.Item2;
                    // A returned page replaces the cached one at the same position after Compare.
                    // An unseen page is appended, marked new and recorded in _listPageNew.
                    if (m != null)
                    {
                        bool existed = false;
                        for (int i = 0; i < _listNavPsPage.Count; ++i)
                        {
                            if (m.Id() == _listNavPsPage[i].Id())
                            {
                                m.Compare(_listNavPsPage[i]);
                                _listNavPsPage[i] = m;  //替换
                                existed = true;
                                break;
                            }
                        }
                        if (!existed)
                        {
                            m.MarkAsNew();
                            _listNavPsPage.Add(m);
                            _listPageNew.Add(m.Id());
                        }
                    }
                    else //page not exist
                    {
                        // QueryNavPage also returns a null page when the request fails. A failed
                        // request therefore removes the cached page too, while the callback still
                        // receives the nonzero code.
                        for (int i = 0; i < _listNavPsPage.Count;++i)  //remove不存在的page
                        {
                            if (_listNavPsPage[i].Id() == pageId)
                            {
                                _listNavPsPage.RemoveAt(i);
                                _listPageDeleted.Add(pageId);
                                LOG(string.Format("PrepareNavPage：remove page ({0})",pageId));
                                break;
                            }
                        }
                    }
                }
                if (callback != null)
                    callback(token, ret);
            };
            // Page id and isNew are packed in one tuple because the task takes a single object;
            // QueryNavPage unpacks it in the same order.
            EppyTuple<int, int> _var = EppyTuple.Create(pageId, isNew);
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, QueryNavPage, callbackThreadFor3D, "ProxyServer::PrepareNavPage", _var);
        }
        else
        {
            if (callback != null)
                callback(token, 0);
        }
    }

    private object QueryNavPage(object obj)
    {
        // Expects the (pageId, isNew) tuple built in PrepareNavPage.
        EppyTuple<int, int> _var = obj as EppyTuple<int, int>;
        int pageId = _var.Item1;
        int isNew = _var.Item2;
        LOG(string.Format("QueryNavPage: pageId={0}, isNew={1}", pageId, isNew));

        RequestPageIndex reqPage = new RequestPageIndex(pageId.ToString(), isNew);
        int retReq = reqPage.Request();

        PsPage ret = null;
        if (retReq == 0)
        {

            // The page is built only when the request code is 0 and both the response and its data
            // are non-null; otherwise the tuple carries a null page.
            PageIndex pageIndex = reqPage.Response();
            
            if(pageIndex!=null&&pageIndex.data!=null)
                ret = new PsPage(pageIndex.data);
        }

        return new EppyTuple<int, PsPage>(retReq, ret);
    }

    public PsPage GetNavPage(int pageId)
    {
        bool expired;
        // Convenience overload that discards the expiry flag.
        return GetNavPage(pageId, out expired);
    }

    public PsPage GetNavPage(int pageId, out bool expired)
    {
        // First page with the id wins. A missing page returns null with expired set to false.
        foreach (PsPage psPage in _listNavPsPage)
        {
            if (psPage.Id() == pageId)
            {
                expired = CheckNavPageExpired(psPage);
                return psPage;
            }
        }
        expired = false;
        return null;
    }

    private PsPage GetOldestNavPage()
    {
        // Starts at DateTime.MaxValue so any cached time is older. The strict comparison keeps the
        // first page on ties, and an empty list yields null.
        PsPage oldestPage = null;
        DateTime oldestTime = DateTime.MaxValue;
        foreach (PsPage psPage in _listNavPsPage)
        {
            if (psPage._cachedTime < oldestTime)
            {
                oldestTime = psPage._cachedTime;
                oldestPage = psPage;
            }
        }

        return oldestPage;
    }

    //Card
    public void PrepareNavCard(uint token, PrepareDoneCallback callback, int cardId, int index, int count)
    {
        // endIndex is inclusive: index 10 with count 5 covers squares 10 to 14.
        int endIndex = index + count - 1;
        LOG(string.Format("PrepareNavCard:{0}[{1}-{2}]", cardId, index, endIndex));

        bool cacheValid = CheckNavCardCache(cardId, index, count);

        // Only a request that starts at square 0 checks freshness, using square 0's age. A stale
        // first square clears the whole card and forces a refetch; later windows are served from
        // cache whatever their age.
        if (index == 0 && cacheValid)
        {
            // pCard is non-null here, since CheckNavCardCache returns true only for a card present
            // in the dictionary.
            PsCard pCard = GetNavCard(cardId);
            PsSquare square = pCard.GetSquare(0);
            if (CheckCardSquareExpired(pCard, square))
            {
                pCard.ClearSquares();
                cacheValid = false;
                LOG("PrepareNavCard: local data expired, clear");
            }
        }

        if (cacheValid)
        {

            if (callback != null)
                callback(token, 0);
        }
        else
        {
            Action<VRThreadPool.ClientHandle, VRThreadPool.TaskStatus, object> callbackThreadFor3D = delegate(VRThreadPool.ClientHandle handle, VRThreadPool.TaskStatus status, object threadReturn)
            {
                LOG("PrepareNavCard:QueryCardEnd");
                EppyTuple<int, PsCard> ret2 = threadReturn as EppyTuple<int, PsCard>;
                int ret = 1;
                if (ret2 != null)
                {
                    ret = ret2.Item1;
                    PsCard newCard = ret2.Item2;
                    if (ret == 0)
                    {
                        // The pooled copy, now holding the extra squares, replaces any cached card
                        // under its id; on a nonzero code the cache is left untouched.
                        if (_dictNavPsCard.ContainsKey(newCard.Id()))
                        {
                            _dictNavPsCard[newCard.Id()] = newCard;
                        }
                        else
                        {
                            _dictNavPsCard.Add(newCard.Id(), newCard);
                        }

                        //update nav page cache
                        UpdateNavPageCardCache(newCard);
                    }
                }
                if (callback != null)
                    callback(token, ret);
            };
            VRThreadPool.UserTask task2 = new VRThreadPool.UserTask(this.QueryNavCard);

            // The pool thread pages a copy of the cached card, never the card the main thread reads.
            object _var = EppyTuple.Create(new EppyTuple<int, int, int>(cardId, index, count), GetNavCard(cardId)?.Copy());
            // The task object is ((cardId, index, count), copy or null). Null, for a card not yet
            // cached, makes QueryNavCard fetch server page 1 to create the card.
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, task2, callbackThreadFor3D, "ProxyServer:PrepareNavCard", _var);
        }
    }

    private void UpdateNavPageCardCache(PsCard card)
    {
        // Nothing is renamed when CardName().IsValid() is false.
        if (!card.CardName().IsValid())
            return;

        foreach (PsPage page in _listNavPsPage)
        {
            List<CardItem> listCardItem = page.GetCardItemList();
            if (listCardItem == null)
                continue;

            // Only the first matching card item across all pages gets the new name, because the
            // method returns there; other pages listing the same card keep the old name.
            foreach (CardItem cardItem in listCardItem)
            {
                if (cardItem.cardID == card.Id())
                {
                    cardItem.name = card.CardName();
                    return;
                }
            }
        }
    }

    private bool CheckNavCardCache(int cardId, int index, int count)
    {
        // A hit needs three things: the card is cached, the start index is below the server's
        // square total, and Contains covers start to end. For a total of 30, index 30 misses even
        // if squares exist locally.
        int startIndex = index;
        int endIndex = index + count - 1;

        PsCard card = null;
        if (!_dictNavPsCard.TryGetValue(cardId, out card))
        {
            LOG("CheckNavCardCache:Card NotExist:" + cardId);
            return false;
        }

        if (startIndex >= card.ServerSquareCount())
        {
            LOG("CheckNavCardCache:Card Existd but out of range:" + string.Format("index=[{0},{1}]total=[{2}]", startIndex, endIndex, card.ServerSquareCount()));
            return false;
        }

        bool check = card.Contains(startIndex, endIndex);
        LOG("CheckNavCardCache:" + check);
        return check;
    }

    private object QueryNavCard(object param)
    {
        LOG("QueryNavCard");

        // Unpacks the tuple built in PrepareNavCard; Item2 is a copy of the cached card or null.
        EppyTuple<EppyTuple<int, int, int>, PsCard> _param = param as EppyTuple<EppyTuple<int, int, int>, PsCard>;
        EppyTuple<int, int, int> _var = _param.Item1;
        int cardId = _var.Item1;
        int index = _var.Item2;
        int count = _var.Item3;

        // A cached card comes as the copy taken on the main thread; the callback installs it.
        PsCard pc = _param.Item2;
        // Without a cached card, server page 1 is fetched to create one. A failure returns the
        // code with a null card, and the delegate then leaves the dictionary unchanged.
        if (pc == null)
        {
            pc = new PsCard();
            ContentsItem cardItem;
            List<PsSquare> listSquare;
            int ret = QueryNavCard(cardId, 1, out cardItem, out listSquare);
            if (ret != 0)
            {
                return new EppyTuple<int, PsCard>(ret, null);
            }
            pc.Append(1, cardItem, listSquare);
        }

        // Cards with an exact server total are paged up to the computed last page; the others are
        // paged until the server returns an empty page.
        if (pc.IsExactlyTotal())
        {
            return QueryNavCardByTotal(index, count, pc);
        }
        else
        {
            return QueryNavCardUntilEmpty(index, count, pc);
        }
    }

    private EppyTuple<int, PsCard> QueryNavCardByTotal(int index, int count, PsCard pc)
    {
        int cardId = pc.Id();
        // serverPage is the last server page already appended, so paging resumes after it.
        int startServerPage = pc.serverPage + 1;
        int serverTotalCount = pc.ServerSquareCount();
        // Number of server pages is the ceiling of total over page size. With a page size of 20, a
        // total of 45 gives 45/20+1 = 3 pages, and a total of 40 gives 2.
        int serverMaxPage = serverTotalCount % SERVER_PAGE_SIZE == 0 ? serverTotalCount / SERVER_PAGE_SIZE : serverTotalCount / SERVER_PAGE_SIZE + 1;
        // Squares needed to cover the window: index 10 with count 5 needs 15.
        int reqCount = index + count;

        LOG(string.Format("QueryNavCard: cardId=[{0}]startServerPage=[{1}]serverTotal=[{2}]serverMaxPage=[{3}]requestCount=[{4}]", cardId, startServerPage, serverTotalCount, serverMaxPage, reqCount));

        int ret = 0;

        if (pc.SquareCount() >= reqCount)
        {
            LOG("QueryNavCard: enough square");
            return new EppyTuple<int, PsCard>(ret, pc);
        }

        // The next page lies past the last one, so no request is sent. If the local and server
        // counts disagree they are reconciled, the card is marked complete, and the code stays 0.
        if (serverMaxPage >= 0 && startServerPage > serverMaxPage)
        {
            LOG("QueryNavCard: Couldnot Start by page error");
            if (pc.ServerSquareCount() != pc.SquareCount())
            {
                FixPageCardTotalCount(pc, startServerPage, serverTotalCount);

                pc.LoadCompleted = true;
            }
        }
        else
        {
            // Each pass appends one page and recomputes the page limit from the total the response
            // reports. On reaching the last page it reconciles counts and marks the card complete.
            // With page size 20, total 45, serverPage 1 and 50 needed, pages 2 and 3 are fetched,
            // page 3 completes the card, and page 4 exceeds 3, so the loop stops.
            do
            {
                ContentsItem cardItem;
                List<PsSquare> listSquare;
                ret = QueryNavCard(cardId, startServerPage, out cardItem, out listSquare);
                if (ret == 0)
                {
                    pc.Append(startServerPage, cardItem, listSquare);

                    serverTotalCount = pc.ServerSquareCount();
                    serverMaxPage = serverTotalCount % SERVER_PAGE_SIZE == 0 ? serverTotalCount / SERVER_PAGE_SIZE : serverTotalCount / SERVER_PAGE_SIZE + 1;
                    LOG(string.Format("QueryNavCard: on post request, serverTotal=[{0}]serverMaxPage=[{1}]", serverTotalCount, serverMaxPage));


                    if (startServerPage >= serverMaxPage)
                    {
                        FixPageCardTotalCount(pc, startServerPage, serverTotalCount);

                        pc.LoadCompleted = true;
                    }
                    ++startServerPage;    //继续请求
                }
                else
                {
                    // Stops on the first failed page; pages appended before it stay in pc, but the
                    // delegate ignores the card for a nonzero code.
                    LOGError("QueryNavCard:Request Error:" + ret);
                    break;
                }

                if (pc.SquareCount() >= reqCount)
                {
                    LOG("QueryNavCard:enough square");
                    break;
                }

                // Ends the loop when the server has no more pages even though fewer squares than
                // requested were loaded.
                if (startServerPage > serverMaxPage)
                {
                    LOG("QueryNavCard: Not enough but page error");
                    break;
                }

            } while (pc.SquareCount() <= reqCount || startServerPage <= serverMaxPage);
        }

        return new EppyTuple<int, PsCard>(ret, pc);
    }

    private void FixPageCardTotalCount(PsCard pc, int startServerPage, int serverTotalCount)
    {
        // Makes local and server counts agree. More local squares are cut to the server total
        // through SetCount. Fewer lower the server total to the local count, so local 43 against
        // server 45 becomes 43.
        int localCallCount = pc.SquareCount();
        if (localCallCount > serverTotalCount)
        {
            LOG("QueryNavCard: fix local count, local count=" + pc.SquareCount() + ", server count=" + serverTotalCount + ", pageNo=" + startServerPage);
            pc.SetCount(serverTotalCount);
        }
        else if(localCallCount < serverTotalCount)
        {
            LOG("QueryNavCard: fix server count, local count=" + pc.SquareCount() + ", server count=" + serverTotalCount + ", pageNo=" + startServerPage);
            pc.FixServerCount(pc.SquareCount());
        }
    }

    private EppyTuple<int, PsCard> QueryNavCardUntilEmpty(int index, int count, PsCard pc)
    {
        int cardId = pc.Id();
        int startServerPage = pc.serverPage + 1;

        // At least one full server page is requested. With page size 20, index 0 and count 5 give
        // reqCount 20.
        count = Math.Max(count, SERVER_PAGE_SIZE);

        int reqCount = index + count;
        if (pc.SquareCount() >= reqCount)
        {
            LOG("QueryNavCard: enough square");
            return new EppyTuple<int, PsCard>(0, pc);
        }

        LOG(string.Format("QueryNavCardUntilEmpty: cardId=[{0}]startServerPage=[{1}]requestCount=[{2}]", cardId, startServerPage, reqCount));

        int ret = 0;
        // No page limit applies here; the loop ends only on a request error, an empty page or
        // enough squares.
        while (true)
        {
            ContentsItem cardItem;
            List<PsSquare> listSquare;
            ret = QueryNavCard(cardId, startServerPage, out cardItem, out listSquare);
            if (ret != 0)
            {
                break;
            }
            // An empty page marks the end. The server total is set to what was loaded and the card
            // is marked complete, so later reads clamp to it.
            if (listSquare.IsEmpty())
            {
                pc.FixServerCount(pc.SquareCount());
                pc.LoadCompleted = true;
                break;
            }
            pc.Append(startServerPage, cardItem, listSquare);
            if (pc.SquareCount() >= reqCount)
            {
                LOG("QueryNavCardUntilEmpty:enough square");
                break;
            }

            ++startServerPage;
        }

        return new EppyTuple<int, PsCard>(ret, pc);
    }

    private int QueryNavCard(int cardId, int startServerPage, out ContentsItem cardItem, out List<PsSquare> squares)
    {
        LOG("QueryNavCard: cardId=" + cardId + ", startServerPage:" + startServerPage);

        // Language id, auth cookie, page number, page size and Wi-Fi MAC all go into the request;
        // the page number and size are sent as strings.
        string lanId = PlatformManager.GetLongYuan_p1();   
        string authCookie = VRServiceManager.GetLoginService().GetAuthCookie();

        RequestContentsEx reqContents = new RequestContentsEx(lanId, authCookie, cardId, startServerPage.ToString(), SERVER_PAGE_SIZE.ToString(), VRServiceManager.GetSystemInfoService().WifiMac, null, 1);
        int ret = reqContents.Request();

        Contents contents = reqContents.GetData();
        // The out values are null whenever a nonzero code is returned: the request code itself on
        // failure, or 1 when the response or its data is missing.
        cardItem = null;
        squares = null;
        if (ret != 0)
        {
            LOGError("QueryNavCard: ret=" + ret + ":page:" + startServerPage);
            return ret;
        }

        if (contents == null || contents.data == null)
        {
            LOGError("QueryNavCard: req or req.data is null");
            return 1;
        }

        // Only the first entry of the response data is used as the card; its item list becomes the
        // squares.
        cardItem = contents.data[0];
        List<ContentsCardItem> responseList = cardItem.data;

        LOGInfo(string.Format("RequestContents: c={0}, p={1}, ps={2}, s={3}", 
            cardId, startServerPage, SERVER_PAGE_SIZE, responseList.Size()));

        squares = new List<PsSquare>();
        foreach (var item in responseList)
        {
            // Each square is built from the card item together with one of its entries.
            squares.Add(PsSquare.Create(cardItem, item));
        }

        //free
        cardItem.data = null;
        // Together with the line above, drops the raw and parsed item data once the squares exist,
        // so the card item later passed to Append carries no item list.
        cardItem.dataparsed = null;

        LOG("QueryNavCard: listSquare=" + squares.Count);
        return ret;
    }

    public List<PsSquare> GetCardSquare(int cardId, int startIndex, int count)
    {
        bool expired;
        // Convenience overload that discards the expiry flag.
        return GetCardSquare(cardId, startIndex, count, out expired);
    }

    public List<PsSquare> GetCardSquare(int cardId, int startIndex, int count, out bool expired)
    {
        // Starts as expired, so a null return always reports expired.
        expired = true;

        PsCard pCard = GetNavCard(cardId);
        if (pCard == null)
        {
            return null;
        }

        int endIndex = startIndex + count - 1;

        // When the total is known, the window is clamped to the last server square. For total 45,
        // start 40 and count 10, end 49 becomes 44 and five squares are returned.
        if (pCard.IsExactlyTotal() || pCard.LoadCompleted)
        {
            endIndex = endIndex >= pCard.ServerSquareCount() ? pCard.ServerSquareCount() - 1 : endIndex;
        }

        // Returns null unless every square in the clamped window is cached locally.
        if (!pCard.Contains(startIndex, endIndex))
            return null;


        List<PsSquare> squareList = new List<PsSquare>();
        int cnt = Math.Min(count, pCard.SquareCount());
        for (int i = startIndex; i <= endIndex; i++)
        {
            squareList.Add(pCard.GetSquare(i));
        }

        // Freshness of the whole window is judged by its first square only.
        if (!CheckCardSquareExpired(pCard, squareList[0]))
            expired = false;

        return squareList;
    }

    private bool CheckCardSquareExpired(PsCard pCard, PsSquare square)
    {
        // Square age in seconds against the card's cache duration; an age exactly equal to the
        // duration still counts as fresh.
        int expireTime = pCard.GetCacheDuration();
        double time = (DateTime.Now - square.CachedTime).TotalSeconds;

        return time > expireTime;
    }

    public PsCard GetNavCard(int cardId)
    {
        PsCard ret;
        // Null for a card not in the dictionary.
        if (_dictNavPsCard.TryGetValue(cardId, out ret))
        {
            return ret;
        }

        return null;
    }

    public int GetNavCardSquareCount(int cardId)
    {
        PsCard pCard = null;
        // 0 for a card that is not cached.
        if (!_dictNavPsCard.TryGetValue(cardId, out pCard))
        {
            return 0;
        }
        return pCard.SquareCount();
    }

    public Dictionary<int, PsCard> GetNavPsCardsDict()
    {
        // Returns the live dictionary, so changes made by callers affect the cache directly.
        return _dictNavPsCard;
    }

    public void RemoveNavCard(int cardId)
    {
        // Drops the card only; pages listing it keep their card items.
        _dictNavPsCard.Remove(cardId);
    }

    public void RemoveNavCardInPage(int pageId)
    {
        // Mirrors RemoveEntranceCardInPage for the nav caches: only the first page with the id is
        // used.
        for (int i = 0; i < _listNavPsPage.Count; i++)
        {
            PsPage p = _listNavPsPage[i];
            if (p.Id() == pageId)
            {
                List<CardItem> listCardItem = p.GetCardItemList();
                foreach (CardItem ci in listCardItem)
                {
                    RemoveNavCard(Convert.ToInt32(ci.cardID));
                }
                break;
            }
        }
    }

    public void RemoveAllNavCard()
    {
        _dictNavPsCard.Clear();
    }

    public void RemoveNavPage(int pageId)
    {
        // Cards are removed first because they are found through the page, which must still be
        // listed.
        RemoveNavCardInPage(pageId);

        for (int i = 0; i < _listNavPsPage.Count; i++)
        {
            if (_listNavPsPage[i].Id() == pageId)
            {
                _listNavPsPage.RemoveAt(i);
                break;
            }
        }
    }

    public void RemoveAllPage()
    {
        // Clears nav cards and pages only; entrance caches and the change lists are untouched.
        RemoveAllNavCard();
        _listNavPsPage.Clear();
    }

    public void PrepareFeedRecommend(uint token, PrepareDoneCallback callback, int cardId, string apiCardId)
    {
        LOG(string.Format("PrepareFeedRecommend:{0}[{1}]", cardId, apiCardId));

        FeedBriefProto found;
        // The check also removes a stale entry, so a miss leaves at most fresh entries for this
        // pair.
        bool cacheValid = CheckFeedRecommendCacheValid(cardId, apiCardId, out found);
        
        if (cacheValid)
        {
            if (callback != null)
                callback(token, 0);
        }
        else
        {
            Action<VRThreadPool.ClientHandle, VRThreadPool.TaskStatus, object> callbackThreadFor3D = delegate(VRThreadPool.ClientHandle handle, VRThreadPool.TaskStatus status, object threadReturn)
            {
                LOG("PrepareFeedRecommend:QueryEnd");

                EppyTuple<int, FeedBriefProto> ret2 = threadReturn as EppyTuple<int, FeedBriefProto>;
                int ret = 1;
                if (ret2 != null)
                {
                    ret = ret2.Item1;
                    FeedBriefProto proto = ret2.Item2;
                    if (ret == 0 && proto != null)
                        _listFeedRecommend.Add(new PsFeedRecommend(cardId, apiCardId, proto));
                }
                if (callback != null)
                    callback(token, ret);
            };
            VRThreadPool.UserTask task2 = new VRThreadPool.UserTask(this.QueryFeedRecommend);


            // The request is built on the calling thread with the card id as channel, empty
            // profile id and profile, and the current auth cookie; the pool only sends it.
            string channelId = cardId.ToString();
            string profileId = string.Empty;
            string profile = string.Empty;
            string authCookie = VRServiceManager.GetLoginService().GetAuthCookie();

            RequestFeedRecommend reqFeed = new RequestFeedRecommend(channelId, apiCardId, profileId, profile, authCookie);
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, task2, callbackThreadFor3D, "ProxyServer:PrepareFeedRecommend", reqFeed);
        }
    }

    private object QueryFeedRecommend(object param)
    {
        LOG("QueryFeedRecommend");

        RequestFeedRecommend reqFeed = param as RequestFeedRecommend;
        // The response is read even when the request fails; the delegate then discards it because
        // the code is nonzero.
        int ret = reqFeed.Request();
        FeedBriefProto proto = reqFeed.Response();

        return new EppyTuple<int, FeedBriefProto>(ret, proto);
    }

    public bool CheckFeedRecommendCacheValid(int cardId, string apiCardId, out FeedBriefProto found)
    {
        bool isCacheValid = false;
        DateTime now = DateTime.Now;

        PsFeedRecommend usedUp = null;
        found = null;
        // Only the first entry matching both ids is examined. It is fresh when younger than
        // SECONDS_OUT_OF_DATE and is then returned through found.
        foreach (PsFeedRecommend psPage in _listFeedRecommend)
        {
            if (psPage.CardId() == cardId && psPage.ApiCardId().Equals(apiCardId))
            {
                if ((DateTime.Now - psPage._cachedTime).TotalSeconds < SECONDS_OUT_OF_DATE)
                {
                    isCacheValid = true;
                    found = psPage.GetProto();
                }
                else
                { 
                    usedUp = psPage;
                }
                break;
            }

        }

        // A stale entry is removed after the loop, since removing it while the foreach enumerates
        // the list would invalidate the enumerator.
        if (usedUp != null)
            _listFeedRecommend.Remove(usedUp);

        LOG(string.Format("CheckFeedRecommendCacheValid:[{0}][{1}][{2}]", cardId, apiCardId, isCacheValid));
        return isCacheValid;
    }

    public FeedBriefProto GetFeedRecommend(int cardId, string apiCardId)
    {
        // First matching entry, without any freshness check; null when none matches.
        foreach (PsFeedRecommend psPage in _listFeedRecommend)
        {
            if (psPage.CardId() == cardId && psPage.ApiCardId().Equals(apiCardId))
            {
                return psPage.GetProto();
            }
        }
        return null;
    }
    public PsFeedRecommend GetPsFeedRecommend(int cardId, string apiCardId)
    {
        // Same lookup as GetFeedRecommend but returns the wrapper instead of its proto.
        foreach (PsFeedRecommend psPage in _listFeedRecommend)
        {
            if (psPage.CardId() == cardId && psPage.ApiCardId().Equals(apiCardId))
            {
                return psPage;
            }
        }
        return null;
    }

    //Playlist
    public void PreparePlaylist(uint token, PrepareDoneCallback callback, long qipuId, int index, int count)
    {
        // Same pattern as PrepareNavCard for playlists keyed by qipuId. The delegate stores
        // nothing and only forwards the code, so any cache update happens inside QueryPlaylist.
        int endIndex = index + count - 1;
        LOG(string.Format("PreparePlaylist:{0}[{1}-{2}]", qipuId, index, endIndex));

        bool cacheValid = CheckPlaylistCache(qipuId, index, count);

        if (cacheValid)
        {
            if (callback != null)
                callback(token, 0);
        }
        else
        {
            Action<VRThreadPool.ClientHandle, VRThreadPool.TaskStatus, object> callbackThreadFor3D = delegate(VRThreadPool.ClientHandle handle, VRThreadPool.TaskStatus status, object threadReturn)
            {
                LOG("PreparePlaylist:QueryPlaylistEnd");
                EppyTuple<int, PsPlaylist> ret2 = threadReturn as EppyTuple<int, PsPlaylist>;
                int ret = 1;
                if (ret2 != null)
                {
                    ret = ret2.Item1;
                }
                if (callback != null)
                    callback(token, ret);
            };
            VRThreadPool.UserTask task2 = new VRThreadPool.UserTask(this.QueryPlaylist);

            object _var = new EppyTuple<long, int, int>(qipuId, index, count);
            VRServiceManager.GetThreadPoolManagerService().QueueUserTask(ThreadPoolType.TVAPI, task2, callbackThreadFor3D, "ProxyServer:PreparePlaylist", _var);
        }
    }

    public List<PsPlayListSquare> RequestPlayListSync(long qipuId, int index, int count)
    {
        // QueryPlaylist runs on the calling thread, and its return value is ignored; the result is
        // whatever the cache then holds for the window.
        int endIndex = index + count - 1;
        LOG(string.Format("RequestPlayListSync:{0}[{1}-{2}]", qipuId, index, endIndex));

        bool cacheValid = CheckPlaylistCache(qipuId, index, count);

        if (!cacheValid)
        {
            EppyTuple<long, int, int> _var = new EppyTuple<long, int, int>(qipuId, index, count);
            this.QueryPlaylist(_var);
        }
        return GetPlayListSquareList(qipuId, index, count);
    }

    private bool CheckPlaylistCache(long qipuId, int index, int count)
    {
        // A hit needs a cached playlist that is younger than SECONDS_OUT_OF_DATE, whose server
        // element count exceeds the start index, and that contains start to end.
        int startIndex = index;
        int endIndex = index + count - 1;

        PsPlaylist pPlaylist = null;
        if (!_dictPlaylist.TryGetValue(qipuId, out pPlaylist))
        {
            LOG("CheckPlaylistCache:Playlist NotExist:" + qipuId);
            return false;
        }

        if ((DateTime.Now - pPlaylist._cachedTime).TotalSeconds > SECONDS_OUT_OF_DATE)
        {
            LOG("CheckPlaylistCache:Playlist Existed but out of date:" + qipuId);
            // An expired playlist is evicted here, so the following query starts from nothing; it
            // is removed by its own Id rather than by the qipuId argument.
            _dictPlaylist.Remove(pPlaylist.Id());
            return false;
        }

        if (startIndex >= pPlaylist.ServerElementCount())
        {
            LOG("CheckPlaylistCache:Playlist Existd but out of range:" + string.Format("index=[{0},{1}]total=[{2}]", startIndex, endIndex, pPlaylist.ServerElementCount()));
            return false;
        }

        bool check = pPlaylist.Contains(startIndex, endIndex);
        LOG("CheckPlaylistCache:" + check);
        return check;
    }
}
