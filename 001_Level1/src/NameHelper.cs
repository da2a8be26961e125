/*
 * Renames every direct child when 开始更改 is ticked in the inspector. Each child becomes namePrefix
 * plus its 1-based position, or namePrefix alone when 连续编号 is off. The flag is cleared first, so
 * the renaming runs once per tick.
 */
using UnityEngine;

[ExecuteInEditMode]
public class NameHelper : MonoBehaviour
{
    public bool 开始更改;
    public string namePrefix="";
    public bool 连续编号 = true;
	// Use this for initialization
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{

        if (开始更改)
        {
            开始更改 = false;

			for (int i = 0; i< this.transform.childCount; i++)
            {
                Transform child = this.transform.GetChild(i);

                if (连续编号)
                {
                    child.name = namePrefix+(i + 1);
                }
                else
                {
                    child.name = namePrefix;
                }
            }

            Debug.Log("更改完成");
        }
	}
}
