// Stand-in library: the namespaces its own files share.
global using Microsoft.Maui.Graphics;
