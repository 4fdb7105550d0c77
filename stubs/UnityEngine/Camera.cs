// Stand-in for the Unity engine (UnityEngine.Camera): an orthographic camera looking along +z from
// its transform's position (rotation is not applied), drawing into its rect of the screen.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        // The camera's rect in pixels, and half its view in world units.
        void View(out Rect px, out float halfW, out float halfH)
        {
            px = new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
            halfH = orthographicSize;
            halfW = halfH * px.width / px.height;
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect px; float halfW, halfH;
            View(out px, out halfW, out halfH);
            Vector3 c = transform.position;
            return new Vector3(c.x + ((position.x - px.x) / px.width * 2f - 1f) * halfW,
                c.y + ((position.y - px.y) / px.height * 2f - 1f) * halfH, c.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Rect px; float halfW, halfH;
            View(out px, out halfW, out halfH);
            Vector3 c = transform.position;
            return new Vector3(px.x + ((position.x - c.x) / halfW + 1f) * 0.5f * px.width,
                px.y + ((position.y - c.y) / halfH + 1f) * 0.5f * px.height, position.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), new Vector3(0f, 0f, 1f));
        }
    }
}
