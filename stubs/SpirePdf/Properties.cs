// Stand-in for Spire.PDF, not the real library: lets the stand-in's own check program use the internal font constructor.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("SpirePdfCheck")]
