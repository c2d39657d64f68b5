using System;
using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("IDC: lorsaLio")]
[assembly: AssemblyDescription("Inventor support coll assemblies")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Autodesk, Inc.")]
[assembly: AssemblyProduct("Inventor® 2025")]
[assembly: AssemblyCopyright("Copyright © 1996-2024 Autodesk, Inc.")]
[assembly: AssemblyTrademark("Autodesk is a registered trademark of Autodesk, Inc. All other brand names, product names or trademarks belong to their respective holders.")]
[assembly: AssemblyCulture("")]
[assembly: CLSCompliant(false)]
[assembly: ComVisible(false)]
