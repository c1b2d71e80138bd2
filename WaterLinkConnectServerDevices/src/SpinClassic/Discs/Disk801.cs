/*
 * Runs a two-scan series. The spin goes to 5000 at tick 0 and to 300 at tick 9. Tick 15 scans for
 * chlorine chosen by CurrentSample, ALK and pHavg. Tick 30 scans for hardness, PHOS, CYA, MAG and
 * a calculated Ca hardness, plus SALT for sample 1. The alkABS field carries a value from tick 15
 * to tick 30, so tick 15 must run first.
 */
using System;
using System.Collections.Generic;
using AllaTec.UniversalTestFactorCodes;
using WaterLinkConnectServer.DeviceAPI;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
	class Disk801 : SpinDisk
	{
		/// <summary>
		/// Set from the alkalinity result at tick 15 and read by runMAGTest at tick 30. As a double
		/// field it stays 0 if tick 15 never ran.
		/// </summary>
		private double alkABS;

		public override void runTestSeries(int tick, List<TestResult> results)
		{
			if (tick == 0)
			{
				Meter.set_spin_speed(5000);
			}
			else if (9 == tick)
			{
				Meter.set_spin_speed(300);
			}
			else if (15 == tick)
			{
				RawCounts = Meter.run_scan();

				switch (CurrentSample)
				{
					case 0:
						{
							var fc0 = runFCLTest(2, 11, new[] { -0.031197D, 4.1519D, 1.5095D }, false, 0);
							var tc0 = runTCLTest(4, 11, new[] { -.1969D, 5.0017D, -0.6324D, 0.3939D }, fc0.Value, true, 0);
							results.Add(fc0);
							results.Add(tc0);
							results.Add(new TestResult { Name = "Combined Cl", FactorCode = TestFactorCode.CHLORINE, Units = "ppm", State = "=", Value = tc0.Value - fc0.Value, Decimals = 2 });
						}
						break;
					case 1:
						{
							var fc1 = runFCLTest(2, 11, new[] { -0.031197D, 4.1519D, 1.5095D }, false, 0);
							var tc1 = runTCLTest(4, 11, new[] { -.1969D, 5.0017D, -0.6324D, 0.3939D }, fc1.Value, true, 0);
							results.Add(fc1);
							results.Add(tc1);
							results.Add(new TestResult { Name = "Combined Cl", FactorCode = TestFactorCode.CHLORINE, Units = "ppm", State = "=", Value = tc1.Value - fc1.Value, Decimals = 2 });
							break;
						}
					case 2:
						{
							results.Add(runFCLTest(2, 11, new[] { 0.0875405699D, 14.2787698452D, -2.2989399175D, 1.1829993614D }, true, 0));
							break;
						}
				}
				var tr = new TestResult();

				var pHData = new Dictionary<int, double[]>(4)
				{
					{ 40, new[]{6.22949,  4.83038, -4.0049,  1.34407}},
					{ 80, new[]{6.28081,  2.9239,  -1.15137, 0.19121}},
					{120, new[]{6.23477,  3.23593, -1.78586, 0.46703}},
					{200, new[]{6.29424,  2.80984, -1.4919,  0.41843}}
				};

				var alkResult = runALKTest(3, 11, new[] { -25.57D, 506.3D, -728.7D, 452D }, 0);
				// Passes the alkalinity value through polly with the two coefficients shown. The
				// result is kept for runMAGTest at tick 30.
				alkABS = polly(new[] { 1D, -0.0004474D }, Convert.ToDouble(alkResult.Value));

				results.Add(alkResult);

				results.Add(runpHavgTest(1, 11, pHData, alkResult.Value, 0));
			}
			else if (30 == tick)
			{
				RawCounts = Meter.run_scan();

				// ht gets one coefficient row under key 0, and hardness gets coefficients matched
				// to CurrentSample. For any other sample, ht stays empty and hardness stays a
				// zero-length array when passed on.
				var ht = new Dictionary<int, double[]>(1);

				var hardness = new double[0];
				switch (CurrentSample)
				{
					case 0:
						ht.Add(0, new[] { 0.26895D, 681.71D, -609.09D, 465.68D });
						hardness = new[] { 0D, 1645D, -1850.2D, 1260.1D };
						break;
					case 1:
						ht.Add(0, new[] { -12.545D, 1013.7D, -1032.2D, 813.66D });
						hardness = new[] { 0D, 1450.7D, -1087.9D, 862.6D };
						results.Add(runSALTTest(8, 11, new[] { -1016.3D, 2054D }));
						break;
					case 2:
						ht.Add(0, new[] { 0.26895D, 681.71D, -609.09D, 465.68D });
						hardness = new[] { 0D, 1645D, -1850.2D, 1260.1D };
						break;
				}

				var hardnessResult = runHARDTest(9, 11, ht, 10, hardness, new decimal(0));

				results.Add(hardnessResult);
				results.Add(runPHOSTest(5, 11, new[] { -471.1D, 6345.6D }));

				// CYA is skipped for sample 2.
				if (CurrentSample != 2)
				{
					results.Add(runCYATest(6, 11, new[] { 1.5111D, 78.656D, -16.793D, 27.12D }));
				}

				// Combines the tick-15 alkABS with the hardness value just computed.
				var magTest = runMAGTest(7, 11, alkABS, Convert.ToDouble(hardnessResult.Value), new[] { -211.63D, 2489.8D });

				results.Add(magTest);

				// Ca hardness is total hardness minus MAG, rounded by Math.Round. For example, 300
				// - 120.4 = 179.6 gives 180.
				results.Add(new TestResult
				{
					Name = "Ca Hardness",
					Decimals = 0,
					FactorCode = TestFactorCode.FAC_HARDNESS_CALC,
					State = "=",
					Units = "ppm",
					Value = Math.Round(hardnessResult.Value - magTest.Value),
					Tag = string.Empty
				});
			}
		}
	}
}
