/*
 * A UI `Text` subclass that draws inline emoji tokens such as "[name]" as quads textured from an
 * atlas, and does its own line wrapping and height measurement. Atlas rectangles are read from a
 * tab-separated text asset in Resources, chosen by `CurrentRichTextType`, into static per-type
 * dictionaries shared by all instances. `OnPopulateMesh` finds tokens with a regex and lets
 * Unity's generator lay out the text without wrapping. It then walks the vertices: each token's
 * first quad is reshaped, scaled and given uv1 atlas coordinates, the token's other characters are
 * skipped, and later glyphs are shifted and wrapped by hand up to `MaxLine` lines. The measured
 * height feeds `preferredHeight` and dirties the layout when it changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ValleTra {
	/// <summary>
	/// 图文混排，继承自Text
	/// <remarks>使用优化后的Text自定义Shader</remarks>
	/// </summary>
	public class RichText : Text {
		/// <summary>
		/// x, y, w and h form the atlas rectangle read from the config. `len` is filled per match
		/// with the token's character count, including brackets.
		/// </summary>
		private struct EmojiInfo {
			public float x;
			public float y;
			public float w;
			public float h;
			public int len;
		}
		public enum RichTextType {
			LANLARIOLive,//表情
			SportsLive,//新加的表情处理
		}

		public const string LANLARIOLiveEmojiPath = "liveshowemoji";
		public const string SportsLiveEmojiPath = "sport";

		private const float UV_H = 0.0703125f;//一个表情的宽高

		/// <summary>
		/// Measured in generator pixels and turned into units by `preferredHeight`. The backup
		/// holds the previous value so a change can be detected.
		/// </summary>
		private float _preferedHeight;
		private float _preferedHeightBackup;

		/// <summary>
		/// Static, so every `RichText` shares the parsed tables. The keys are the config's token
		/// text, which must include the brackets to equal a regex match.
		/// </summary>
		private static Dictionary<RichTextType, Dictionary<string, EmojiInfo>> EmojiDic = new Dictionary<RichTextType, Dictionary<string, EmojiInfo>>();
		private static Dictionary<RichTextType, string> PathDic = new Dictionary<RichTextType, string>();

		public RichTextType _currentRichTextType = RichTextType.LANLARIOLive;

		/// <summary>
		/// When true, wrapping stops adding glyphs once more than `MaxLine` lines would be needed.
		/// </summary>
		public bool StripText = true;

		/// <summary>
		/// Creates an empty table on demand, so callers can treat `Count == 0` as "not loaded yet".
		/// </summary>
		private Dictionary<string, EmojiInfo> GetCurrentTypeEmojiDic() {
			if (!EmojiDic.ContainsKey(CurrentRichTextType)) {
				Dictionary<string, EmojiInfo> newDic = new Dictionary<string, EmojiInfo>();
				EmojiDic.Add(CurrentRichTextType, newDic);
			}
			return EmojiDic[CurrentRichTextType];
		}

		public RichTextType CurrentRichTextType {
			get {
				return _currentRichTextType;
			}
			set {
				_currentRichTextType = value;
			}
		}

		public int MaxLine = 2;

		private readonly UIVertex[] m_TempVerts = new UIVertex[4];

		public override float preferredHeight {
			get {
				float _p = _preferedHeight / pixelsPerUnit;

				return _p;
			}
		}

		/// <summary>
		/// Clears the caches for every instance, not just this one, then reloads only the current
		/// type.
		/// </summary>
		[ContextMenu("RELOAD")]
		protected void RELOAD() {
			PathDic.Clear();
			EmojiDic.Clear();
			LoadConfigFile();
		}
		/// <summary>
		/// The first line is a header and is skipped. Every later line is split on tabs: column 1
		/// is the key and columns 3 to 6 are x, y, w and h. A missing asset, a short line or a
		/// duplicate key makes this throw.
		/// </summary>
		protected void LoadConfigFile() {
			if (PathDic.Count == 0) {
				PathDic.Add(RichTextType.LANLARIOLive, LANLARIOLiveEmojiPath);
				PathDic.Add(RichTextType.SportsLive, SportsLiveEmojiPath);
			}
			string path = PathDic[CurrentRichTextType];
			string content = Resources.Load(path).ToString();

			Dictionary<string, EmojiInfo> emojiInfoDic = GetCurrentTypeEmojiDic();

			using (StringReader reader = new StringReader(content)) {
				string line;
				bool isFirstLine = true;
				while ((line = reader.ReadLine()) != null) {
					if (isFirstLine) {
						isFirstLine = false;
						continue;
					}
					string[] split = line.Split('\t');
					EmojiInfo info;
					// `InvariantCulture` keeps "0.5" parsing the same on devices whose locale uses
					// a comma decimal separator.
					info.x = float.Parse(split[3], CultureInfo.InvariantCulture);
					info.y = float.Parse(split[4], CultureInfo.InvariantCulture);
					info.w = float.Parse(split[5], CultureInfo.InvariantCulture);
					info.h = float.Parse(split[6], CultureInfo.InvariantCulture);
					info.len = 0;

					//检测到表情的时候长度为0
					emojiInfoDic.Add(split[1], info);
				}
				reader.Close();
			}
		}

		/// <summary>
		/// 注意因位外部控制的格式化确实很烦人...比如说to和too的区分就很确切
		/// </summary>
		/// <param name="toFill"></param>
		protected override void OnPopulateMesh(VertexHelper toFill) {
			if (font == null) {
				return;
			}

			Dictionary<string, EmojiInfo> curEmojiInfoDic = GetCurrentTypeEmojiDic();
			// The table is loaded lazily on the first draw for the current type.
			if (curEmojiInfoDic.Count == 0) {
				LoadConfigFile();
			}

			Dictionary<int, EmojiInfo> charIndexToEmojiInfo = new Dictionary<int, EmojiInfo>();

			if (supportRichText) {
				// Matches bracketed runs of ASCII letters, digits or CJK characters. Only tokens
				// found in the table are kept, keyed by the character index of the opening
				// bracket.
				MatchCollection emojiMatches = Regex.Matches(text, @"\[[a-z0-9A-Z一-龥]+\]");
				for (int i = 0; i < emojiMatches.Count; ++i) {
					EmojiInfo info;
					if (curEmojiInfoDic.TryGetValue(emojiMatches[i].Value, out info)) {
						info.len = emojiMatches[i].Length;
						charIndexToEmojiInfo.Add(emojiMatches[i].Index, info);
					}
				}
			}


			// The font-rebuild callback is suppressed while the mesh is built and re-enabled at
			// the end.
			m_DisableFontTextureRebuiltCallback = true;
			Vector2 extents = rectTransform.rect.size;

			TextGenerationSettings settings = GetGenerationSettings(extents);
			// With overflow on both axes the generator never wraps or truncates, so every glyph
			// stays on the line it was given and wrapping is done below.
			settings.horizontalOverflow = HorizontalWrapMode.Overflow;
			settings.verticalOverflow = VerticalWrapMode.Overflow;
			cachedTextGenerator.Populate("I\nI", settings);
			// "I\nI" yields quads for I, the newline and I. Vertex 0 is the first I's top-left
			// corner and vertex 8 is the second I's, so their y difference is one line advance in
			// pixels.
			float minLineSpacing = cachedTextGenerator.verts[0].position.y - cachedTextGenerator.verts[8].position.y;
			cachedTextGenerator.Populate(text, settings);
			// The generated text's extent width is used below as the wrap limit.
			Rect r2 = cachedTextGenerator.rectExtents;


			var rect = rectTransform.rect;
			var prevPos = Vector2.zero;
			prevPos.x = Mathf.Lerp(rect.xMin, rect.xMax, GetTextAnchorPivot(alignment).x);
			prevPos.y = Mathf.Lerp(rect.yMin, rect.yMax, GetTextAnchorPivot(alignment).y);
			Vector2 pixelOffset = PixelAdjustPoint(prevPos) - prevPos;

			IList<UIVertex> verts = cachedTextGenerator.verts;
			float unitsPerPixel = 1 / pixelsPerUnit;
			//Last 4 verts are always a new line... (\n)
			int vertCount = verts.Count - 4;

			_preferedHeightBackup = _preferedHeight;

			toFill.Clear();
			// When pixel snapping moves the pivot, glyphs are copied unchanged with the offset
			// added: there is no emoji handling, no wrapping and no height update.
			if (pixelOffset != Vector2.zero) {

				//逐像素校对将顶点
				for (int i = 0; i < vertCount; ++i) {
					// `i & 3` is the vertex's slot within its quad; the quad is emitted once slot
					// 3 is filled.
					int tempVertsIndex = i & 3;
					m_TempVerts[tempVertsIndex] = verts[i];
					m_TempVerts[tempVertsIndex].position *= unitsPerPixel;
					m_TempVerts[tempVertsIndex].position.x += pixelOffset.x;
					m_TempVerts[tempVertsIndex].position.y += pixelOffset.y;
					if (tempVertsIndex == 3)
						toFill.AddUIVertexQuad(m_TempVerts);
				}
			} else {
				// The accumulated shift is added to every later glyph. The origin is the first
				// glyph's top-left corner, the left edge for wrapped lines.
				float deltaY = 0f;
				float deltaX = 0f;
				float originX = 0;
				float originY = 0;
				int lineCount = 1;
				//保证行高一致
				if (vertCount > 0) {
					originX = verts[0].position.x;
					originY = verts[0].position.y;
				}
				for (int i = 0; i < vertCount; ++i) {
					EmojiInfo emojiValue;

					//切分字符，每个字有四个顶点
					int charIndex = i / 4;
					// The key is only hit at a token's opening bracket, because each character
					// owns exactly four vertices.
					if (charIndexToEmojiInfo.TryGetValue(charIndex, out emojiValue)) {

						//将顶点处理成正方形
						m_TempVerts[3] = verts[i];
						m_TempVerts[2] = verts[i + 1];
						m_TempVerts[1] = verts[i + 2];
						m_TempVerts[0] = verts[i + 3];


						float oldYDistance = m_TempVerts[3].position.y - m_TempVerts[0].position.y;

						// The quad keeps the glyph's height and takes the atlas aspect ratio for
						// its width. For example, with a height of 20 and w equal to h, the new
						// width is 20.
						float newXDistance = oldYDistance * emojiValue.w / emojiValue.h;
						float deltaDistribute = m_TempVerts[0].position.x + newXDistance - m_TempVerts[1].position.x;
						m_TempVerts[2].position += new Vector3(deltaDistribute, 0f, 0f);
						m_TempVerts[1].position += new Vector3(deltaDistribute, 0f, 0f);

						float ratio = 1.4f;
						// Scaled about the midpoint of the left edge, so the emoji grows rightward
						// and equally up and down. A 20 px square becomes 28 px, reaching 4 px
						// above and below.
						Vector3 center = (m_TempVerts[0].position + m_TempVerts[3].position) / 2f;
						for (int j = 0; j <= 3; ++j) {
							//水平
							m_TempVerts[j].position = (m_TempVerts[j].position - center) * ratio + center +
							                          new Vector3(deltaX, deltaY, 0f);
						}

						//下一个偏移由下一个爱豆儿的前一个偏移决定，而不是当前爱豆儿的偏移决定
						var dividTempVert = verts[i + emojiValue.len * 4 + 1 - 4];
						deltaX = -(dividTempVert.position.x - m_TempVerts[2].position.x);

						/////////////////应变
						if (m_TempVerts[1].position.x - originX > r2.width) {
							if (StripText) {
								lineCount++;
								if (lineCount > MaxLine) {
									break;
								}
							}
							deltaY -= minLineSpacing;
							deltaX -= m_TempVerts[0].position.x - originX;

							//第一个点是锚点
							float offset = m_TempVerts[0].position.x;
							for (int j = 0; j <= 3; ++j) {
								var pos = m_TempVerts[j].position;
								m_TempVerts[j].position = new Vector3(pos.x - offset + originX, pos.y - minLineSpacing, pos.z);
							}
						}
						/////////////////

						//像素矫正。以下默认都不用像素矫正，对于不精准的UI这样还节省带宽
						m_TempVerts[0].position *= unitsPerPixel;
						m_TempVerts[1].position *= unitsPerPixel;
						m_TempVerts[2].position *= unitsPerPixel;
						m_TempVerts[3].position *= unitsPerPixel;

						//改变顶点对应的UV
						float uvError = 0f;//uvError一般0，值大于0是为了修正一些由mipmap引起的BUG，修改UVError能够反映出另外一个问题：一个文件可能含有多张图片（见Caption.png效果很明显）
						// The atlas rectangle goes into uv1, with (x, y) at the bottom-left and (x
						// + w, y + h) at the top-right; the glyph's own uv0 is left as the
						// generator set it.
						m_TempVerts[0].uv1 = new Vector2(charIndexToEmojiInfo[charIndex].x + uvError,
						                                 charIndexToEmojiInfo[charIndex].y + uvError);
						m_TempVerts[1].uv1 = new Vector2(charIndexToEmojiInfo[charIndex].x - uvError + charIndexToEmojiInfo[charIndex].w,
						                                 charIndexToEmojiInfo[charIndex].y + uvError);
						m_TempVerts[2].uv1 = new Vector2(charIndexToEmojiInfo[charIndex].x - uvError + charIndexToEmojiInfo[charIndex].w,
						                                 charIndexToEmojiInfo[charIndex].y - uvError + charIndexToEmojiInfo[charIndex].h);
						m_TempVerts[3].uv1 = new Vector2(charIndexToEmojiInfo[charIndex].x + uvError,
						                                 charIndexToEmojiInfo[charIndex].y - uvError + charIndexToEmojiInfo[charIndex].h);
						toFill.AddUIVertexQuad(m_TempVerts);


						//忽略掉所有顶点
						i += emojiValue.len * 4 - 1;
					} else {
						// Ordinary glyphs are collected vertex by vertex and wrapped as a whole
						// quad once the fourth vertex arrives.
						int tempVertsIndex = i & 3;
						m_TempVerts[tempVertsIndex] = verts[i];
						m_TempVerts[tempVertsIndex].position += new Vector3(deltaX, deltaY, 0f);

						/////////////////应变
						if (tempVertsIndex == 3) {
							//1位置X大于最大宽度的时候
							if (m_TempVerts[1].position.x - originX > r2.width) {
								if (StripText) {
									lineCount++;
									if (lineCount > MaxLine) {
										break;
									}
								}
								deltaY -= minLineSpacing;
								deltaX -= m_TempVerts[0].position.x - originX;

								//第一个点是锚点
								var anchor = m_TempVerts[0].position.x;
								for (int j = 0; j <= 3; ++j) {
									var pos = m_TempVerts[j].position;
									m_TempVerts[j].position = new Vector3(pos.x - anchor + originX, pos.y - minLineSpacing, pos.z);
								}
							}

							m_TempVerts[0].position *= unitsPerPixel;
							m_TempVerts[1].position *= unitsPerPixel;
							m_TempVerts[2].position *= unitsPerPixel;
							m_TempVerts[3].position *= unitsPerPixel;

							toFill.AddUIVertexQuad(m_TempVerts);
						}
						/////////////////
					}
				}

				//纠正总高度
				_preferedHeight = -deltaY + minLineSpacing;

				if (settings.lineSpacing > 1f) {
					//目前发现有行距，font extends无法包含，所以此处这样处理
					var lineSpaceDelta = minLineSpacing - minLineSpacing / settings.lineSpacing;
					_preferedHeight -= lineSpaceDelta;
				}
			}

			// Dirtying the layout makes layout groups query `preferredHeight` again, but only when
			// the measured height has actually changed.
			if (!Mathf.Approximately(_preferedHeight, _preferedHeightBackup)) {
				SetLayoutDirty();
			}


			m_DisableFontTextureRebuiltCallback = false;
		}
	}
}
