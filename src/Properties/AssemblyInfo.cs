[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ExpoM_ELF_Utility.Tests")]
