/*
 * Publishes the last-awakened instance statically and sets level3On except for non-"Game3"
 * children of "SearchGrain".
 */
using UnityEngine;

public class FU : MonoBehaviour
{

	public static FU instance;
	public bool level3On = false;
	void Awake ()
	{
		instance = this;
		if (transform.parent.name != "SearchGrain") {
			level3On = true;
		} else {
			if (transform.name == "Game3") {
				level3On = true;
			}
		}
	}

	void Start()
	{

	}

	void Update()
	{

	}
}
