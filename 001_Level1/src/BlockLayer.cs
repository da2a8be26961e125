using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stack of input-blocking overlays: each Show adds one on Awake, and each Remove destroys only the
/// most recently added one.
/// </summary>
public class BlockLayer : MonoBehaviour {

	void Awake()
	{
		blocks.Add(this);
	}

	// A block destroyed by other means (a scene load) leaves the stack too, so Remove reaches one shown.
	void OnDestroy()
	{
		blocks.Remove(this);
	}

	public BlockLayer()
	{
	}

    public static void Show(string name = "BlockLayer2")
    {
        GameObject.Instantiate(Resources.Load<BlockLayer>(name));
    }

    public static void Remove(float delay = 0f)
    {
        // Remove with nothing shown does nothing.
        if (blocks.Count >0)
        {
            var top = blocks[blocks.Count - 1];
            // Popped from the list at once, so a delayed destroy is not popped twice by a later
            // Remove.
            blocks.RemoveAt(blocks.Count - 1);
            if (delay > 0f)
            {
                Object.Destroy(top.gameObject, delay);
            }
            else
            {
                Object.Destroy(top.gameObject);
            }

        }
    }

	private static List<BlockLayer> blocks = new List<BlockLayer>();
}
