global using System.Collections.ObjectModel;
global using System.ComponentModel;
global using System.Globalization;
global using CommunityToolkit.Mvvm.ComponentModel;
global using CommunityToolkit.Mvvm.Input;
global using Nalu;
global using System.Text;
