// Namespaces that files of this part import with nothing from them in use; each holds only this marker so that the imports resolve.

namespace Valnebex.Web.Silverlight.Core.Services.Servers
{
    internal static class NamespaceMarker
    {
    }
}

namespace Valnebex.Web.Silverlight.Core.Services.Playback
{
    internal static class NamespaceMarker
    {
    }
}

namespace Valnebex.Web.Silverlight.Core.Services.AuthenticationManagement
{
    internal static class NamespaceMarker
    {
    }
}

namespace Valnebex.Web.Silverlight.Core.WebServices
{
    internal static class NamespaceMarker
    {
    }
}

namespace Valnebex.Web.Silverlight.Core.Streams.Utilities
{
    internal static class NamespaceMarker
    {
    }
}

namespace Valnebex.Web.Silverlight.Core.Streams.Images
{
    internal static class NamespaceMarker
    {
    }
}

namespace Valnebex.Web.Silverlight.Core.DomainModel.Files
{
    internal static class NamespaceMarker
    {
    }
}

namespace Valnebex.Web.Silverlight.Core.DomainModel.Sites
{
    internal static class NamespaceMarker
    {
    }
}

namespace Valnebex.Web.Silverlight.Core.Utilities.Codecs
{
    internal static class NamespaceMarker
    {
    }
}
