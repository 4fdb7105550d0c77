// Stand-in for the Unity engine (UnityEngine.UI.ScrollRect): moves its content by the drags and
// scrolls it is given, keeps it moving after a drag at a slowing velocity, and reports the position.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        bool dragging;

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        // From 0 to 1 over the part of the content that does not fit the view, taking position 0 as
        // the content's top left in view (so y is 1 there, as in Unity).
        public Vector2 normalizedPosition
        {
            get
            {
                RectTransform view = viewport ?? transform as RectTransform;
                Vector2 size = content.sizeDelta, p = content.anchoredPosition;
                if (view != null) size = new Vector2(size.x - view.sizeDelta.x, size.y - view.sizeDelta.y);
                return new Vector2(size.x > 0f ? -p.x / size.x : 0f, size.y > 0f ? 1f - p.y / size.y : 0f);
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive()) return;
            dragging = true;
            velocity = Vector2.zero;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!dragging || !IsActive()) return;
            Move(eventData.delta);
            velocity = new Vector2(eventData.delta.x / Time.deltaTime, eventData.delta.y / Time.deltaTime);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            dragging = false;
        }

        // Scrolling down is positive in the event and moves the content up.
        public virtual void OnScroll(PointerEventData data)
        {
            if (IsActive()) Move(new Vector2(data.scrollDelta.x, -data.scrollDelta.y));
        }

        public virtual void StopMovement()
        {
            velocity = Vector2.zero;
        }

        // After a drag the content goes on moving, slowing at Unity's default rate of 0.135 a second.
        protected virtual void LateUpdate()
        {
            if (dragging || (velocity.x == 0f && velocity.y == 0f)) return;
            float dt = Time.deltaTime;
            Move(new Vector2(velocity.x * dt, velocity.y * dt));
            float keep = (float)Math.Pow(0.135, dt);
            velocity = new Vector2(Slow(velocity.x * keep), Slow(velocity.y * keep));
        }

        static float Slow(float v) { return Math.Abs(v) < 1f ? 0f : v; }

        void Move(Vector2 delta)
        {
            if (content == null) return;
            Vector2 p = content.anchoredPosition;
            if (horizontal) p.x += delta.x;
            if (vertical) p.y += delta.y;
            if (p.x == content.anchoredPosition.x && p.y == content.anchoredPosition.y) return;
            content.anchoredPosition = p;
            onValueChanged.Invoke(normalizedPosition);
        }
    }
}
