/*
 * Scales the sprite to fill the main orthographic camera's view, once at Start and on every
 * physics step while ExecuteOnUpdate is set.
 */
using UnityEngine;

[RequireComponent (typeof (SpriteRenderer))]
public class AutoStretchSprite : MonoBehaviour
{
    public bool KeepAspectRatio = true;
    public bool ExecuteOnUpdate = true;

	void Start ()
	{
		Resize (KeepAspectRatio);
	}

	void FixedUpdate ()
	{
		if (ExecuteOnUpdate) {
			Resize (KeepAspectRatio);
		}
	}

	private void Resize (bool keepAspect = false)
	{
		SpriteRenderer sr = GetComponent <SpriteRenderer> ();

		//  初期化
		this.transform.localScale = new Vector3 (1f, 1f, 1f);

		//  スプライトの幅と高さ
		float sw = sr.sprite.bounds.size.x;
		float sh = sr.sprite.bounds.size.y;
		//  カメラの縦横取得
		float cy = Camera.main.orthographicSize * 2f;
		float cx = cy / Screen.height * Screen.width;

		//  新しいスケールを作成
		Vector3 s = new Vector3 (1f, 1f, 1f);

		//  スケーリング
		if (keepAspect) {
			// Keeping aspect uses the larger factor on both axes, so the view is covered and the
			// other axis overflows. Example: size 5 on a 1080x1920 screen gives 5.625 by 10; a 4x4
			// sprite gets scale 2.5, making it 10 wide.
			if ((cx / sw) > (cy / sh)) {
				s.x = cx / sw;
				s.y = s.x;
			} else {
				s.y = cy / sh;
				s.x = s.y;
			}
		} else {
			s.x = cx / sw;
			s.y = cy / sh;
		}
		this.transform.localScale = s;
	}
}
