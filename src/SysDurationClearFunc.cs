/*
 * Empty MonoBehaviour base that SysFuncBuffOrDebuff and SysFuncDamage derive from.
 */
using UnityEngine;

public class SysDurationClearFunc : MonoBehaviour
{

}
