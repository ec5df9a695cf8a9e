using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("XbrlReview.Tests")]
