/*
 * Cycles a sprite array on one Image, fading each sprite in and out with a coroutine that runs
 * only while the object is enabled. OnEnable starts the coroutine and OnDisable stops it, so each
 * re-enable restarts from the first sprite and the starting alpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//一个基本的滚动图片组件
public class ImageControl : MonoBehaviour
{
    //显示的图片
    public Image ShowImage;

    //显示的雪碧图集
    public Sprite[] ShowSprites;

    //显示第几张图片
    private int _sprite_index;

    //切换的协程
    private Coroutine _show_coroutine;

    //初始化界面
    private void Awake()
    {
        _sprite_index = 0;
        _show_coroutine = null;
    }
    
    //每帧更新
    private void Update()
    {
    }

    //每次激活时
    private void OnEnable()
    {
        _show_coroutine = StartCoroutine(LoopShow());
    }

    //每次关闭时
    private void OnDisable()
    {
        if (_show_coroutine != null)
        {
            StopCoroutine(_show_coroutine);
            _show_coroutine = null;
        }
    }

    //循环显示图片
    private IEnumerator LoopShow()
    {
        float start_a = 0.4f;
        // Alpha rises from 0.4 to 0.7 in 30 steps of 0.01, one every 0.1 seconds, then falls back
        // the same way, so each sprite takes about 6 seconds.
        Color color = new Color(1, 1, 1, start_a);
        // With an empty sprite array the loop ends at once, as it would never yield.
        while (ShowSprites.Length > 0)
        {
            for (int i = 0; i < ShowSprites.Length; ++i)
            {
                ShowImage.sprite = ShowSprites[i];

                //渐变出现
                for (int times = 0; times < 30; ++times)
                {
                    color.a += 0.01f;
                    ShowImage.color = color;
                    yield return new WaitForSeconds(0.1f);
                }

                //渐变隐藏
                for (int times = 0; times < 30; ++times)
                {
                    color.a -= 0.01f;
                    ShowImage.color = color;
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }
    }

    //日更时
    private void TimeManager_OnDayChange()
    {
        // This day handler steps a separate index through the sprites and wraps to 0 after the
        // last one. With an empty array it returns at once.
        if (_sprite_index >= ShowSprites.Length)
        {
            return;
        }

        ShowImage.sprite = ShowSprites[_sprite_index];
        _sprite_index++;

        if (_sprite_index == ShowSprites.Length)
        {
            _sprite_index = 0;
        }
    }
}
