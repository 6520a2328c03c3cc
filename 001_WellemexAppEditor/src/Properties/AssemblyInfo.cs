using System.Runtime.CompilerServices;

// The log store is internal; the tests write through it directly, since LogService.Log loads WPF.
[assembly: InternalsVisibleTo("Wellemex.Tests")]
