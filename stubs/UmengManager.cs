// Stands for the Umeng analytics component the game adds on Android. Nothing is reported here.
using UnityEngine;

public class UmengManager : MonoBehaviour
{
}
