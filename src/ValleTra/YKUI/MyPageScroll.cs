/*
 * Turns a list of rights into two groups of MyPageVipEquity items and spreads their creation over
 * frames. AddAreaCode cancels any earlier build, sorts each right into a super queue or a normal
 * queue by its type, then starts StartInstantiation. For super rights, that coroutine creates one
 * item per frame from prefabGameObject[0] under parentTransform[0]; normal rights use index 1. The
 * four virtual hooks let subclasses react to whether each group has entries, and Initialize turns
 * true only once a build has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace ValleTra.YKUI
{
    public class MypageScroll : MonoBehaviour
    {
        private Queue<MyPageRight> specialRights = new Queue<MyPageRight>();
        private Queue<MyPageRight> generalrights = new Queue<MyPageRight>();

        private bool is_Inital;
        private Coroutine instantiationRoutine;

        public bool Initialize
        {
            get { return is_Inital; }
        }


		public List<GameObject> prefabGameObject;
        public List<Transform> parentTransform;
		public BoxCollider mBoxCollider;
        public YKControl_ScrollView scrollView;

		
        /// <summary>
        /// 添加
        /// </summary>
        public void AddAreaCode(List<DordatorVideo.Rights> rights,Action finshiAction = null)
        {
            // The coroutine is hosted on YKRootReference.Ins, so it has to be stopped there too;
            // otherwise a second call would leave two builds dequeuing from the same queues.
            if (instantiationRoutine != null)
            {
                YKRootReference.Ins.StopCoroutine(instantiationRoutine);
                instantiationRoutine = null;
            }
            is_Inital = false;
            specialRights.Clear();
            generalrights.Clear();
            // A null or empty list still starts the coroutine, which then calls both None hooks
            // and the finish action.
            if (rights != null && rights.Count > 0)
            {
                for (int i = 0; i < rights.Count; i++)
                {
                    MyPageRight myPageRight = new MyPageRight();
                    myPageRight.pic = rights[i].pic;
                    myPageRight.desc = rights[i].desc;
                    myPageRight.corner = rights[i].corner;

                    switch (rights[i].type)
                    {
                        case "super":
                            specialRights.Enqueue(myPageRight);
                            break;
                        case "normal":
                            generalrights.Enqueue(myPageRight);
                            break;
                        // Types other than super and normal are logged and dropped. For example,
                        // the types super, normal and vip give one item in each group and one log
                        // entry.
                        default:
                            DordatorLog.LogError("MypageScroll", "rights type" + rights[i].type);
                            break;
                    }
                }
            }

            instantiationRoutine = YKRootReference.Ins.StartCoroutine(StartInstantiation(finshiAction));
        }


        IEnumerator StartInstantiation(Action finshiAction)
        {
            var tempNumer = 0;
            if (specialRights != null && specialRights.Count > 0)
            {
                this.SpecialRights();
                // The count is read before the loop because each Dequeue lowers Count; looping on
                // Count directly would stop halfway.
                tempNumer = specialRights.Count;
				for (int i = 0; i < tempNumer; i++)
				{
				    var myPageVipEquity = MonoBehaviour.Instantiate(prefabGameObject[0], parentTransform[0]).GetComponent<MyPageVipEquity>();
				    myPageVipEquity.SetDate(specialRights.Dequeue());
				    yield return null;
				}
            }
            else
            {
                this.NoneSpecialRights();
            }
            
			if (generalrights != null && generalrights.Count > 0)
			{
				this.GeneralRights();
                tempNumer = generalrights.Count;
                for (int i = 0; i < tempNumer; i++)
                {
                    var myPageVipEquity = MonoBehaviour.Instantiate(prefabGameObject[1], parentTransform[1]).GetComponent<MyPageVipEquity>();
                    myPageVipEquity.SetDate(generalrights.Dequeue());
                    yield return null;
                }
            }
            else
            {
                this.NoneGeneralRights();
            }

            // The action runs before is_Inital is set, so Initialize still reads false inside it.
            if (finshiAction != null)
            {
                finshiAction.Invoke();
            }
            
			is_Inital = true;
        }

		/// <summary>
		/// 特级权益
		/// </summary>
		public virtual void SpecialRights()
        {

        }

        /// <summary>
        /// 普通权益
        /// </summary>
        public virtual void GeneralRights()
        {
        }

		/// <summary>
		/// 特殊权益无
		/// </summary>
		public virtual void NoneSpecialRights()
		{
		}

		/// <summary>
		/// 普通权益无
		/// </summary>
		public virtual void NoneGeneralRights()
		{
		}

        public class MyPageRight
        {
            public string pic;
            public string desc;
            public string corner;

            public MyPageRight()
            {
            }
        }
    }
}
