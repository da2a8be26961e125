/*
 * Serializable UnityEvent types carrying one or two GameObject arguments.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class UnityEventExt1 : UnityEvent<GameObject> {}
[Serializable]
public class UnityEventExt2 : UnityEvent<GameObject, GameObject> {}
