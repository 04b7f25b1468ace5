using UnityEngine;
using UnityEngine.EventSystems;

namespace Peltalix.Player
{
    // The player's way of pressing objects: a press and release over target, sent as the input module would, and
    // screen points of objects.
    public static class PointerSimulator
    {
        public static void Click(GameObject target)
        {
            Vector2 position = ScreenCenter(target);
            var hit = new RaycastResult { gameObject = target };
            var data = new PointerEventData(EventSystem.current)
            {
                position = position,
                pressPosition = position,
                button = PointerEventData.InputButton.Left,
                pointerCurrentRaycast = hit,
                pointerPressRaycast = hit,
                eligibleForClick = true
            };
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);

            if (pressed == null)
            {
                pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            }

            data.pointerPress = pressed;
            data.rawPointerPress = target;
            ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerUpHandler);

            if (pressed != null && pressed == ExecuteEvents.GetEventHandler<IPointerClickHandler>(target))
            {
                ExecuteEvents.Execute(pressed, data, ExecuteEvents.pointerClickHandler);
            }
        }

        // The screen point of the centre of a UI object's rect (or of a world object's position).
        public static Vector2 ScreenCenter(GameObject target)
        {
            if (target.transform is RectTransform rect)
            {
                var corners = new Vector3[4];
                rect.GetWorldCorners(corners);
                Vector3 center = (corners[0] + corners[2]) * 0.5f;
                Canvas canvas = target.GetComponentInParent<Canvas>();
                Camera camera = canvas != null && canvas.renderMode == RenderMode.WorldSpace ? canvas.worldCamera : null;
                return RectTransformUtility.WorldToScreenPoint(camera, center);
            }

            return Camera.main != null ? (Vector2)Camera.main.WorldToScreenPoint(target.transform.position) : (Vector2)target.transform.position;
        }
    }
}
