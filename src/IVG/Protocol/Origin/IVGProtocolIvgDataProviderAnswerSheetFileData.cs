/*
 * Serializable shape of an answer sheet file: base info, meta texts and sheets. Each sheet lists
 * questions that point to resources by id, plus one answer record. AdaptAnswerFile attaches this
 * data to its wrapper unchanged.
 */
using System;

namespace IVG.Protocol.Origin
{
    [Serializable]
    public class IVRAnswerFileData
    {
        public AnswerBaseInfo @base;
        public AnswerMetasInfo[] metas;
        public AnswerSheetsInfo[] sheets;

        public IndexOther others;
    }
    [Serializable]
    public class AnswerBaseInfo
    {
        public string des;
        public string protocolVersion;
    }
    [Serializable]
    public class AnswerMetasInfo
    {
        public string id;
        public string text;
    }
    [Serializable]
    public class AnswerSheetsInfo
    {
        public string sheetId;
        public string des;
        public AnswerQuestionsInfo[] questions;
        public AnswerAnswerInfo answer;
    }
    [Serializable]
    public class AnswerQuestionsInfo
    {
        public string id;
        public string des;
        public string resid;
    }
    [Serializable]
    public class AnswerAnswerInfo
    {
        public string ids;
        public int isorder;
    }
}
