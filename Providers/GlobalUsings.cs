// FileSystemItem.cs and VirtualFolder.cs import the namespace; MyComputerFolder.cs, NetworkFolder.cs and
// FileSystemFolder.cs name it as NativeTypes.X with only Cyrofen.Utilities imported.
global using NativeTypes = Cyrofen.Utilities.NativeTypes;
