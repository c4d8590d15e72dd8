// Propagates a Gaussian beam by the angular spectrum method and measures it on the way.
using System;
using Wfl;

Global.Start();
using var field = new WaveField();
Console.WriteLine($"Wfl {Global.VersionString}: {field.Nx} x {field.Ny} samples of {field.Px * 1e6} um, wavelength {field.Wavelength * 1e9} nm");

field.SetGaussian(10e-6);
double power = field.GetSquareSumWhole();
Console.WriteLine($"Gaussian of radius 10 um: peak amplitude {field.GetAmplitudeMaxWhole():F4}, power {power:F2}");

foreach (double step in new[] { 200e-6, 200e-6, 400e-6 })
{
    field.AsmProp(step);
    Console.WriteLine($"at z = {field.Origin.Z * 1e3:F1} mm: peak amplitude {field.GetAmplitudeMaxWhole():F4}, power kept {field.GetSquareSumWhole() / power:F6}");
}
