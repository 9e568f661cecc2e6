/*
 * Shows a food picture and then flies it into that food's entry in the FoodsMenu window. OnShow
 * opens FoodsMenu, scrolls it to food testid, loads the matching picture and plays every clip on
 * the Animation component. When TakePhotoEnd is called, it turns off the Animator, then scales and
 * moves the picture onto the matching Fooditem over 0.5 seconds and fades it over 0.3 seconds.
 * AnimationShouKuangEnd then hides the window and may play a sound.
 */
using ClientCore;
using UnityEngine;
using UnityEngine.UI;

public class WTakePhoto : BaseWindow {

    public Image foodImg;

    FoodsMenu FoodsMenu;

    Animator animator;   //动画引用

    /// <summary>
    /// The food id used for the scroll, the picture and the target lookup; it is fixed at 8.
    /// </summary>
    int testid = 8;

    protected override void OnShow(params object[] param) {
        //获得animator组件
        animator = this.gameObject.GetComponent<Animator>();

        #region 美食节活动界面
        //菜单界面
        FoodsMenu = TSingleton<UIManager>.Singleton.ShowWindow("FoodsMenu").gameObject.GetComponent<FoodsMenu>();
        FoodsMenu.ChangeScrollPosWithID(testid);
        //根据FoodID赋值图片
        foodImg.sprite = TSingleton<RTexture>.Singleton.LoadSprite("Prefabs/Food/", TSingleton<TableDB>.Singleton.FoodsTable[testid].m_PictureName);
        Animation animation = this.gameObject.GetComponent<Animation>();
        foreach (AnimationState state in animation) {
            animation.Play(state.name);
        }
        #endregion
    }

    //拍照结束调用
    public void TakePhotoEnd() {
        // Falls back to the FoodsMenu root when no child has a fooid equal to testid.
        Fooditem[] fooditems = FoodsMenu.GetComponentsInChildren<Fooditem>();
        Transform target = FoodsMenu.transform;
        foreach (Fooditem fooditem in fooditems) {
            if (fooditem.fooid == testid) {
                target = fooditem.transform;
                break;
            }
        }
        //动态大小位置渐变触发
        RectTransform targetRect = target.GetComponent<RectTransform>();
        RectTransform photoRect = this.gameObject.GetComponent<RectTransform>();

        // The Animator is disabled so it does not drive the transform the tweens animate. The
        // scale is the target sizeDelta over this rect's size; for example, 100×80 against 400×320
        // gives 0.25.
        animator.enabled = false;
        //大小渐变
        LeanTween.scale(this.gameObject, new Vector3(targetRect.sizeDelta.x / photoRect.rect.size.x, targetRect.sizeDelta.y / photoRect.rect.size.y, 1), 0.5f);
        //位置渐变
        LeanTween.move(this.gameObject, target.position, 0.5f).setOnComplete(() => {
            //透明渐变
            LeanTween.alphaCanvas(this.gameObject.GetComponent<CanvasGroup>(), 0, 0.3f).setOnComplete(() => {
                // Runs only after the move and then the fade finish, about 0.8 seconds after the
                // tweens start.
                AnimationShouKuangEnd();
            });
        });
    }

    //动画收窄结束后触发（隐藏面板）
    public void AnimationShouKuangEnd() {
        //动画关毙
        animator.enabled = false;
        // Hides the window through BaseWindow's fields (alpha 0, no raycast blocking) without
        // deactivating the GameObject.
        _visible = false;
        _canvasGroup.alpha = 0f;
        _canvasGroup.blocksRaycasts = false;
        //动画移动触发抖动声音
        if (!Common.isStringNoSound(this.gameObject.name))
            SoundManager.instance.PlayAudio(33);
    }
}
