/*
 * Unity event that carries the speed dial that changed or was confirmed.
 */
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.UI;
 
public class SpeedDialEvent : UnityEngine.Events.UnityEvent<SpeedDial> { }
