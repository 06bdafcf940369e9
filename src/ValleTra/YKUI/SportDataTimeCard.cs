/*
 * Shows a sport membership's tab name and expiry on a card, in red colours when expired. It hides
 * the background and both texts when given no data.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValleTra.YKUI
{
	//运动卡背景Bg
	public class SportDataTimeCard : MonoBehaviour
	{
		private const string expiredString = "已过期";
		[SerializeField] private Image _imageBg; //到期时间背景(注:与非vr会员到期时间共用组件)
		[SerializeField] private Text _titleText;
		[SerializeField] private Text _dataTimeText; //到期时间
		[SerializeField] private Color _dataTimeNormalColor; //到期时间文字正常颜色
		[SerializeField] private Color _dataTimeColor; //到期时间文字红色
		[SerializeField] private Color _imageBgColor; //到期时间背景红色
		[SerializeField] private Color _imageBgNormalColor; //到期时间背景正常颜色

		/// <summary>
		/// Last applied visibility, starting true, so the first call with data changes nothing and
		/// a null call hides the card.
		/// </summary>
		private bool is_CurrentShow = true;

		public void InitSportDataTimeCard(SportCardProto sportData)
		{
			if (sportData == null)
			{
				SetUiShow(false);
				return;
			}
			SetUiShow(true);

			_titleText.text = sportData.tabName;
			if (sportData.expired)
			{
				//过期
				_dataTimeText.text = expiredString;
				_dataTimeText.color = _dataTimeColor;
				_imageBg.color = _imageBgColor;
			}
			else
			{
				// The deadline value is written as given, followed by the expiry word.
				_dataTimeText.text = string.Format("{0} 到期", sportData.deadline);
				_dataTimeText.color = _dataTimeNormalColor;
				_imageBg.color = _imageBgNormalColor;
			}
		}

		/// <summary>
		/// Returns early when the state is unchanged, so the three components are toggled only on
		/// an actual change.
		/// </summary>
		private void SetUiShow(bool is_Show)
		{
			if (is_Show == is_CurrentShow)
			{
				return;
			}
			is_CurrentShow = is_Show;
			_imageBg.SetEnable(is_CurrentShow);
			_titleText.SetEnable(is_CurrentShow);
			_dataTimeText.SetEnable(is_CurrentShow);
		}
	}
}
