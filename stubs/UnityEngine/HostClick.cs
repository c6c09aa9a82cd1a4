// Stand-in player's click injection: a tap on the active UI object with a given name, sent through ExecuteEvents.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class Host
    {
        // Pointer down, up and click on the active object named objectName (the last found if several).
        // False when there is none, or when a canvas group at or above it is not interactable or blocks no raycasts.
        public static bool Click(string objectName)
        {
            GameObject target = null;
            foreach (Transform t in Object.FindObjectsOfType<Transform>())
                if (t.name == objectName && t.gameObject.activeInHierarchy) target = t.gameObject;
            if (target == null || !CanvasGroup.Allows(target.transform, true)) return false;

            var data = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);
            return true;
        }
    }
}
