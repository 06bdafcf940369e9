/*
 * Drives a scrolling fill effect on an Image. Start gives the Image its own copy of its material,
 * with the texture scaled to (1, 0.5). Update slides that texture sideways once per second and
 * eases its vertical offset toward TargetValue relative to MaxValue. OnDestroy destroys the copy.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanlarioStarWaterEffect : MonoBehaviour
{
    private float _targetValue;
    private float curValue;
    private Material mat;
    private Vector2 texScale = new Vector2(1.0f, 0.5f);
    public float MaxValue
    {
        get;
        set;
    }
    public float TargetValue
    {
        get
        {
            return _targetValue;
        }

        set
        {
            // On iPhone the stored target is halved, so setting 0.8 keeps 0.4.
            _targetValue = Application.platform == RuntimePlatform.IPhonePlayer ? value / 2 : value;
        }
    }
    void Awake()
    {
        MaxValue = 1f;
        TargetValue = 0;
        this.curValue = 0;
    }

    // Use this for initialization
    void Start()
    {
        Image img = GetComponent<Image>();
        if (img)
        {
            // Working on a copy keeps the offset changes below off the shared material, and
            // OnDestroy frees this copy.
            mat = new Material(img.material);
            img.material = mat;
            mat.SetTextureScale("_MainTex", texScale);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (mat)
        {
            float scrollSpeed = 1;
            float scrollOffset = this.texScale.x / scrollSpeed;
            float move = Mathf.Repeat(Time.time, scrollSpeed) * scrollOffset;
            // MaxValue must be non-zero. With MaxValue 1 and target 1, newValue is 0.5, so the y
            // offset eases toward 0. A target of 0 eases it toward 0.5.
            float newValue = TargetValue * this.texScale.y / MaxValue;
            float oldValue = this.curValue * this.texScale.y / MaxValue;
            oldValue = Mathf.Lerp(oldValue, newValue, Time.deltaTime);
            this.curValue = oldValue * MaxValue / this.texScale.y;
            mat.SetTextureOffset("_MainTex", new Vector2(move, (this.texScale.y - oldValue)));
        }

    }

    void OnDestroy()
    {
        if (mat)
        {
            Destroy(mat);
        }
    }
}
