// Stand-in for the AutoCAD COM interop assemblies (a CAD system's host program, not rebuilt here).
// AnAllineamento.cs and RECT.cs import these two namespaces but use none of their types, so the
// stand-in only declares the namespaces.
namespace Autodesk.AutoCAD.Interop
{
}

namespace Autodesk.AutoCAD.Interop.Common
{
}
