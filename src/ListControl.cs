/*
 * Keeps a pool of row objects under this transform. GetChild reuses the row at an index or creates
 * one from a Resources prefab. LoadData lets a callback fill rows, hides the unused rows and
 * resizes the content.
 */
using UnityEngine;

//列表的组件
public delegate void OnListLoad(ref int index, ref float height);
public class ListControl : MonoBehaviour
{
    //获取List下边的第index个Item，如果没有那么新建一个
    public Transform GetChild(int index, string prefab)
    {
        // New rows are appended at the end, so callers must request indexes in order from 0 for
        // each new row to sit at its index.
        if (index >= gameObject.transform.childCount)
        {
            //创建一个新的对象
            GameObject item = Resources.Load(prefab) as GameObject;
            GameObject build = Instantiate(item);

            Transform child = build.transform;
            child.SetParent(gameObject.transform);
            child.localScale = new Vector3(1, 1, 1);

            return child;
        }
        else
        {
            //获取对应index的子对象
            return gameObject.transform.GetChild(index);
        }
    }

    //加载所有的数据
    public void LoadData(OnListLoad handle)
    {
        //数据的加载
        int index = 0;
        float height = 0;
        Transform extra = null;
        RectTransform rect = gameObject.GetComponent<RectTransform>();
        float size_height = gameObject.transform.parent.GetComponent<RectTransform>().sizeDelta.y;
        handle(ref index, ref height);

        //多余的数据
        for (int i = index; i < gameObject.transform.childCount; ++i)
        {
            extra = gameObject.transform.GetChild(i);
            extra.gameObject.SetActive(false);
        }

        //高度不足时使用底框的高度
        if (size_height > height)
        {
            // Content shorter than the parent viewport is stretched to the viewport's height.
            height = size_height;
        }

        //设置整个的高度
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
        // The y offset (parent - content) / 2 moves taller content down by half its excess. For
        // example, 1000 in a 400 parent gives -300, and content that fits gives 0.
        gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x,
            (size_height - height) / 2, gameObject.transform.localPosition.z);
    }
}
