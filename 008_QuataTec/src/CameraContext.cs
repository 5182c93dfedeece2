/*
 * Pairs a LiveCamera with an unsigned instance count. The camera is fixed when the object is
 * built, while Instances can be read and overwritten freely.
 */
using Valnebex.Web.Silverlight.Core.DomainModel.LiveTree;

namespace QuataTec
{
    public class CameraContext
    {
        LiveCamera m_camera = null;
        uint m_Instances = 0;

        public CameraContext(LiveCamera camera)
        {
            m_camera = camera;
        }

        public LiveCamera Camera
        {
            get { return m_camera; }
        }

        public uint Instances
        {
            get { return m_Instances; }
            set { m_Instances = value; }
        }
    }
}
