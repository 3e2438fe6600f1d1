/*
 * Empty MonoBehaviour base that SysFuncGoodBuff derives from.
 */
using UnityEngine;

public class SysDurationNotClearFunc : MonoBehaviour
{

}
