/*
 * Empty component with no fields or methods, so attaching it adds no behaviour.
 */
using UnityEngine;

#pragma warning disable 162

public class AnalyticsManager : MonoBehaviour
{
    
}
#pragma warning restore 162
