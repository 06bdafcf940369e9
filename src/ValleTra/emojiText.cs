/*
 * Renders UI text in which bracketed tokens listed in an emoji table are drawn as single square
 * quads that carry atlas coordinates in uv1. The table is read from a tab-separated resource into
 * a static dictionary shared by all instances. OnPopulateMesh lets the base text generator lay out
 * the raw text, then rewrites the vertices: each recognized token's glyph quads collapse into one
 * square quad, and every later glyph on that line shifts left by the freed width.
 * GetEmojiTextLength repeats the token matching to estimate the width after that collapse.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.IO;
using UnityEngine.UI;
using UnityEngine;

namespace ValleTra{
public class EmojiText : Text
{
	// emoji graph size, float num:if emoji size max rather than emoji data texture we should scale
	private const bool EMOJI_LARGE = true;
	private readonly UIVertex[] m_TempVerts = new UIVertex[4];
	/// <summary>
	/// Loaded on the first mesh build or width query while null or empty, and keyed by table column
	/// 1, which is matched against whole bracketed tokens.
	/// </summary>
	private static Dictionary<string, EmojiInfo> EmojiIndex = null;
	struct EmojiInfo{public float x,y,size;public int len;}

	/// <summary>
	/// The first line is a header and is skipped; each later line is split on tabs, with x, y and
	/// size read from columns 3 to 5 in invariant culture. A repeated key makes Add throw, and a
	/// line with fewer than six columns throws on indexing.
	/// </summary>
	protected void LoadConfigFile(){
		string _EmojiIndexPath = "emoji";
		string txt = Resources.Load(_EmojiIndexPath).ToString();

		EmojiIndex = new Dictionary<string, EmojiInfo> ();

		using (StringReader sr = new StringReader(txt)) {
			string line;
			bool isfirst = true;
			while ((line = sr.ReadLine()) != null){
				if(isfirst){
					isfirst = false;
					continue;
				}
				string[] arr = line.Split('\t');
				EmojiInfo ei = new EmojiInfo();
				ei.x = float.Parse(arr[3], CultureInfo.InvariantCulture);
				ei.y = float.Parse(arr[4], CultureInfo.InvariantCulture);
				ei.size = float.Parse(arr[5], CultureInfo.InvariantCulture);
				ei.len = 0;
				EmojiIndex.Add(arr[1], ei);
			}
			sr.Close();
		}
	}
	protected override void OnPopulateMesh(VertexHelper toFill)
	{
		if (font == null)
			return;

		if(EmojiIndex == null ||EmojiIndex.Count ==0){
			LoadConfigFile ();
		}

		//正则表达式查找text中的[aaa]类型字符串，去字典中查找，记录下来下标，len=16
		//构建UIVertex记录会malloc一块区域，这里的坐标在每个char的lefttop,同时记录下index也就把len记录下来了
		//对于一整个三角形字符来说，lefttop和righttop之间的距离就是字符宽度*间距
		//再一个三角形字符内rtop-rbot和lefttop-leftbot应大体相等

		Dictionary<int, EmojiInfo> emojiIdx = new Dictionary<int, EmojiInfo>();
		if(supportRichText){
			// Tokens are letters and digits in square brackets; the index of the opening bracket
			// becomes the key, which relies on one vertex quad per character so that quad i/4
			// lines up with it.
			var m = Regex.Matches(text, @"\[[a-z0-9A-Z]+\]");
			for (var i = 0; i < m.Count; i++) {
				EmojiInfo e;
				if(EmojiIndex.TryGetValue(m[i].Value, out e)){
					e.len = m[i].Length;//emojiInfo need not len re-set value is 0 but m[i].len may be 1 or 2,so set len
					emojiIdx.Add (m[i].Index, e);
				}
			}
		}

		// Held true from text generation until the mesh is built, and cleared at the end.
		m_DisableFontTextureRebuiltCallback = true;
		var extents = rectTransform.rect.size;
		var settings = GetGenerationSettings(extents);
		cachedTextGenerator.Populate(text, settings);

		// Apply the offset to the vertices
		var roundingOffset = new Vector2(0, 0);

		var rect = rectTransform.rect;
		var anchorPos = GetTextAnchorPivot(alignment);
		Vector2 textAnchorPivot = new Vector2(0, 0);
		textAnchorPivot.x = Mathf.Lerp(rect.xMin, rect.xMax, anchorPos.x);
		textAnchorPivot.y = Mathf.Lerp(rect.yMin, rect.yMax, anchorPos.y);
		roundingOffset = PixelAdjustPoint(textAnchorPivot) - textAnchorPivot;

		IList<UIVertex> verts = cachedTextGenerator.verts;
		float unitsPerPixel = 1 / pixelsPerUnit;
		//Last 4 verts are always a new line...
		int vertCount = verts.Count - 4;

		toFill.Clear();
		// When pixel snapping needs an offset and no emoji is present, quads are copied as-is.
		if (roundingOffset != Vector2.zero && emojiIdx.Count == 0)
		{
			for (int i = 0; i < vertCount; ++i)
			{
				// Position within the four-vertex quad; a quad is emitted once its fourth vertex
				// has been copied.
				int tempVertsIndex = i & 3;
				m_TempVerts[tempVertsIndex] = verts[i];
				m_TempVerts[tempVertsIndex].position *= unitsPerPixel;
				m_TempVerts[tempVertsIndex].position.x += roundingOffset.x;
				m_TempVerts[tempVertsIndex].position.y += roundingOffset.y;
				if (tempVertsIndex == 3) { toFill.AddUIVertexQuad(m_TempVerts); }
			}
		}
		else
		{
			// charoffpos is the leftward shift for the current line, tempend is the shift carried
			// to the next line when a token wraps, and linetopy is the bottom of the current line,
			// so a glyph whose top lies below it starts a new line.
			float charoffpos = 0;
			float tempend = 0;//using for charoffpos
			float linetopy = 0;
			if(vertCount > 0){
				linetopy = verts[3].position.y;
			}
			for (int i = 0; i < vertCount; ++i)
			{
				EmojiInfo ei;
				int idx = i/4;
				if(emojiIdx.TryGetValue(idx, out ei)){
					float chartextwidth;
						// Example with a seven-character token of 10-unit glyphs 12 units tall:
						// the right edge moves from x0+10 by 30 to x0+40, then padwidth = 40 - 12
						// = 28 pulls it back to x0+12, giving a square of the line height.
						chartextwidth = (verts[i+1].position.x - verts[i].position.x) * 3f;
					// Copied in reverse so index 3 is top-left and 0 is bottom-left, matching the
					// uv1 corners set below.
					m_TempVerts[3] = verts[i];
					m_TempVerts[2] = verts[i+1];
					m_TempVerts[1] = verts[i+2];
					m_TempVerts[0] = verts[i+3];
					m_TempVerts[2].position += new Vector3(chartextwidth, 0, 0);
					m_TempVerts[1].position += new Vector3(chartextwidth, 0, 0);
					float padwidth = m_TempVerts[2].position.x - m_TempVerts[3].position.x -
						(m_TempVerts[2].position.y - m_TempVerts[1].position.y);
					m_TempVerts[2].position -= new Vector3(padwidth, 0, 0);
					m_TempVerts[1].position -= new Vector3(padwidth, 0, 0);

					float curcharoffpos = 0;
					if(verts[i].position.y <linetopy){
						//new line
						charoffpos = tempend;
						tempend = 0;
						linetopy = verts[i+3].position.y;
					}
						curcharoffpos = charoffpos;

					//text包含的字符宽度计算规则,如果下一个表情是贴着排列就tempend=0,ei.len=1
					//step1 emojinum!=0 then pretotalOffset+=emojitextwdith, tempend=0
					//step2 tempend=charpos(next char ele)+itex.size-lasttextwdith
					//表情占的textlen = emojinum*3 - (emojinum-1)
					//这一行的表情紧贴着排列
					//lasteojiwidth = charoffpos + txt.size
					//curEmoji wid = charoffpos(+wid)-(itex.size)+txt.size
					//total wid = sum(跳过txt.size,...)+wid
					//tempend += charoffpos - (ei.len*16-16) + txt.size
					int firstchar = 0;
					// Walks the token's characters from last to first; the last one still on the
					// emoji's line adds its right edge minus the square's right edge to
					// charoffpos, e.g. 70 - 12 = 58 with glyphs placed edge to edge, while wrapped
					// characters leave firstchar at the earliest of them.
					for(int j = ei.len - 1; j>0; j--)
					{
						
						if(verts.Count > i+j*4)
						{
							if(verts[i+j*4].position.y >= verts[i+3].position.y ){
								charoffpos += verts[i+j*4+1].position.x - m_TempVerts[2].position.x;
								break;
							}
						}
						firstchar = i+4*j;
					}



					// Part of the token wrapped, so the gap from its first wrapped character to
					// the character after the token becomes the shift for the next line.
					if(firstchar > 0){
						//如果到j=i的时候也没发现，说明落到行外了，需要计算最后一个字符减去它到现在的值再补回去
						int secondi = i+ei.len*4;
						if(secondi < verts.Count){
							tempend = verts[secondi].position.x - verts[firstchar].position.x;//比如第一个表情消失前偏移了40，第二个表情消失前偏移了30，那么verts[j+16]现在的x减去30会落到第二个表情贴图的中间
								 										//正确的办法是拿第一个替换第二个表情的贴图，offset = 40-= - 下一个字符left到现在的偏移，这里我们先求到原点，用下一个字符减去偏移不应该再减到因为和原点重合了
									 									//40-（40-verts[16].position.x-30）即为verts[16].position.x-30
						}
					}
					for(int j = 0; j<4; j++){
						m_TempVerts[j].position -= new Vector3(curcharoffpos, 0, 0);
					}
					m_TempVerts[0].position *= unitsPerPixel;
					m_TempVerts[1].position *= unitsPerPixel;
					m_TempVerts[2].position *= unitsPerPixel;
					m_TempVerts[3].position *= unitsPerPixel;
					for(int j = 0; j<4; j++){
						m_TempVerts[j].position += (Vector3)roundingOffset;
					}

					// Atlas corners are inset by size/16 on each side, e.g. size 16 gives uv1 from
					// x+1 to x+15.
					float tempuv = (ei.size/16);
					m_TempVerts[0].uv1 = new Vector2(ei.x + tempuv, 
						ei.y + tempuv);
					m_TempVerts[1].uv1 = new Vector2(ei.x - tempuv + ei.size, 
						ei.y + tempuv);
					m_TempVerts[2].uv1 = new Vector2(ei.x - tempuv + ei.size, 
						ei.y - tempuv + ei.size);
					m_TempVerts[3].uv1 = new Vector2(ei.x + tempuv, 
						ei.y - tempuv + ei.size);

					toFill.AddUIVertexQuad(m_TempVerts);
					// Skips the rest of the token's vertices; the loop's own increment supplies
					// the last one.
					i += 4*ei.len - 1;

				}else{
					int temptex = i&3;
					if(temptex == 0){
						// The same new-line check as for emoji, run on each quad's first vertex
						// before any of its vertices shift.
						if(verts[i].position.y <linetopy){
							linetopy = verts[i+3].position.y;
							//new line
							charoffpos = tempend;
							tempend = 0;
						}
					}
					m_TempVerts[temptex] = verts[i];
					m_TempVerts[temptex].position -= new Vector3(charoffpos, 0, 0);
					m_TempVerts[temptex].position *= unitsPerPixel;
					m_TempVerts[temptex].position += (Vector3)roundingOffset;
					if (temptex == 3) { toFill.AddUIVertexQuad(m_TempVerts); }
				}
			}
		}
		m_DisableFontTextureRebuiltCallback = false;
	}

	public float GetEmojiTextLength(){

		if(EmojiIndex == null ||EmojiIndex.Count ==0){
			LoadConfigFile ();
		}

		var extents = rectTransform.rect.size;
		var settings = GetGenerationSettings(extents);
		cachedTextGenerator.Populate(text, settings);

		IList<UIVertex> verts = cachedTextGenerator.verts;
		if (verts.Count == 0) {
			return 0f;
		}

		Dictionary<int, EmojiInfo> emojiIdx = new Dictionary<int, EmojiInfo>();
		if(supportRichText){
			var m = Regex.Matches(text, @"\[[a-z0-9A-Z]+\]");
			for (var i = 0; i < m.Count; i++) {
				EmojiInfo e;
				if(EmojiIndex.TryGetValue(m[i].Value, out e)){
					e.len = m[i].Length;//emojiInfo need not len re-set value is 0 but m[i].len may be 1 or 2,so set len
					emojiIdx.Add (m[i].Index, e);
				}
			}
		}

		//step 1:calc total width
		float totalWidth;
		// Raw width from the first generated vertex to the last.
		totalWidth = verts [verts.Count - 1].position.x - verts [0].position.x;

		//step 2:calc emoji width
		float emojiStartPos = 0;
		float totalEmojiWidth = 0;
		if(emojiIdx.Count > 0){
			foreach(int index in emojiIdx.Keys){
				// A token cut off by truncation lies outside the generated vertices and is skipped.
				if ((index + emojiIdx [index].len-1)*4 + 1 >= verts.Count) continue;
				// Each token's span, from its first character's left edge to its last character's
				// right edge, is replaced by three first-glyph widths plus 2; seven 10-unit glyphs
				// turn 70 into 32.
				emojiStartPos += (verts [(index + emojiIdx [index].len-1)*4 + 1].position.x - verts [index*4].position.x);
				totalEmojiWidth +=(verts[index*4+1].position.x - verts[index*4].position.x)*3 +2;
			}
		}
		totalWidth = totalWidth - emojiStartPos + totalEmojiWidth;

		return totalWidth;
	}
}
}//end namespace ValleTra
