// Stand-in for Unity's UnityEngine.UI.ScrollRect (clamped movement, no inertia) and for the common
// ScrollRect.CenterOnItem extension helper. Drags move the content with the pointer (one screen
// pixel a canvas unit); content is kept inside the viewport; onValueChanged fires in LateUpdate
// when the content moved. The content is taken to be a direct child of the viewport.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;

        private bool dragging;
        private Vector2 pointerStart;
        private Vector2 contentStart;
        private Vector2 prevPosition;

        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        private RectTransform viewRect
        {
            get { return viewport != null ? viewport : (RectTransform)transform; }
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return GetNormalizedPosition(0); }
            set { SetNormalizedPosition(value, 0); }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        private static float Size(RectTransform rect, int axis)
        {
            return axis == 0 ? rect.rect.width : rect.rect.height;
        }

        // Lower (left or bottom) edge of the content, measured from the viewport's lower edge.
        private float ContentMin(int axis)
        {
            var pivot = content.pivot[axis];
            var anchor = Mathf.Lerp(content.anchorMin[axis], content.anchorMax[axis], pivot);
            return content.anchoredPosition[axis] + anchor * Size(viewRect, axis) - pivot * Size(content, axis);
        }

        private void MoveContent(int axis, float offset)
        {
            var position = content.anchoredPosition;
            position[axis] += offset;
            content.anchoredPosition = position;
        }

        private float GetNormalizedPosition(int axis)
        {
            var hidden = Size(content, axis) - Size(viewRect, axis);
            // Only an exactly equal size takes this branch. Content smaller than the viewport
            // divides by a negative hidden, so clamped content sitting at pivot p reads as p,
            // where Unity's ScrollRect reports 0 or 1.
            if (hidden == 0)
            {
                return ContentMin(axis) < 0 ? 1 : 0;
            }
            return -ContentMin(axis) / hidden;
        }

        private void SetNormalizedPosition(float value, int axis)
        {
            var hidden = Size(content, axis) - Size(viewRect, axis);
            MoveContent(axis, -value * hidden - ContentMin(axis));
        }

        // Keeps the content covering the viewport; a content smaller than the viewport sits by its pivot.
        private void Clamp()
        {
            for (var axis = 0; axis < 2; axis++)
            {
                if (axis == 0 ? !horizontal : !vertical)
                {
                    continue;
                }
                var view = Size(viewRect, axis);
                var size = Size(content, axis);
                var min = ContentMin(axis);
                var target = size >= view ? Mathf.Clamp(min, view - size, 0) : (view - size) * content.pivot[axis];
                MoveContent(axis, target - min);
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            // Any pointer button starts a drag here. Unity's ScrollRect ignores drags that are not
            // made with the left button.
            if (!IsActive())
            {
                return;
            }
            dragging = true;
            pointerStart = eventData.position;
            contentStart = content.anchoredPosition;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || !IsActive())
            {
                return;
            }
            var position = contentStart + (eventData.position - pointerStart);
            if (!horizontal)
            {
                position.x = content.anchoredPosition.x;
            }
            if (!vertical)
            {
                position.y = content.anchoredPosition.y;
            }
            content.anchoredPosition = position;
            Clamp();
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            dragging = false;
        }

        protected virtual void OnEnable()
        {
            if (content != null)
            {
                prevPosition = content.anchoredPosition;
            }
        }

        protected virtual void OnDisable()
        {
            dragging = false;
        }

        protected virtual void LateUpdate()
        {
            if (content == null)
            {
                return;
            }
            if (!dragging)
            {
                Clamp();
            }
            if (content.anchoredPosition != prevPosition)
            {
                prevPosition = content.anchoredPosition;
                onValueChanged.Invoke(normalizedPosition);
            }
        }
    }

    public static class ScrollRectExtensions
    {
        // Scrolls so that the item's pivot sits in the middle of the viewport, as far as the content allows.
        public static void CenterOnItem(this ScrollRect scrollRect, RectTransform target)
        {
            var content = scrollRect.content;
            var view = scrollRect.viewport != null ? scrollRect.viewport : (RectTransform)scrollRect.transform;
            Vector2 local = content.InverseTransformPoint(target.position);
            var hiddenX = content.rect.width - view.rect.width;
            var hiddenY = content.rect.height - view.rect.height;
            if (scrollRect.horizontal && hiddenX > 0)
            {
                var fromLeft = local.x + content.pivot.x * content.rect.width;
                scrollRect.horizontalNormalizedPosition = Mathf.Clamp01((fromLeft - view.rect.width / 2) / hiddenX);
            }
            if (scrollRect.vertical && hiddenY > 0)
            {
                var fromBottom = local.y + content.pivot.y * content.rect.height;
                scrollRect.verticalNormalizedPosition = Mathf.Clamp01((fromBottom - view.rect.height / 2) / hiddenY);
            }
        }
    }
}
