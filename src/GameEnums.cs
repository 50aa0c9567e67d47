/*
 * Defines two plain enums: StageState for the phases a stage can be in, and PlayType for order,
 * repeat or random selection.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using HeadMaster.Event;
using HeadMaster.Base;
using HeadMaster.Conf;
using HeadMaster.Data;

public enum StageState
{
    Init,
    Guide,

    Work,
    Pause,
    Popup,
    Special,
    SelectName
}

public enum PlayType
{
    None,
    Order,
    Repeat,
    Random
}
