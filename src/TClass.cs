/*
 * Abstract UnityEngine.Object base that serves as the element constraint for Algorithm's generic
 * helpers.
 */
using UnityEngine;

public abstract class TClass : Object
{
}
