/*
 * Runs a check disc on the Disk401 spin schedule, with scans at ticks 15 and 30 and the spin set
 * to 0 at the end. CurrentSample selects the results. Samples 0 to 2 report chlorine at tick 15,
 * and sample 3 reports BIG instead. At tick 30, CYA is skipped for samples 2 and 3 and SHOCK
 * appears only for sample 3. Hardness, FE, CU and boron are reported for every sample.
 */
using AllaTec.UniversalTestFactorCodes;
using System.Collections.Generic;
using WaterLinkConnectServer.DeviceAPI;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
	public class DiskCalCheck : SpinDisk
	{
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

				var tr = new TestResult();

				var pHData = new Dictionary<int, double[]>(4)
				{
					{  40, new[]{6.22949,  4.83038, -4.0049,  1.34407}},
					{  80, new[]{6.28081,  2.9239,  -1.15137, 0.19121}},
					{ 120, new[]{6.23477,  3.23593, -1.78586, 0.46703}},
					{ 200, new[]{6.29424,  2.80984, -1.4919,  0.41843}}
				};

				// Computed before the sample switch because runpHavgTest needs its value. It is
				// appended only after the chlorine or BIG results.
				var alkResult = runALKTest(7, 11, new[] { -25.57D, 506.3D, -728.7D, 452D }, 0);

				switch (CurrentSample)
				{
					case 0:
						var fc0 = runFCLTest(2, 11, new[] { -0.05311D, 4.25893D, 0.20859D, 0.36556D }, false, 0);
						results.Add(fc0);

						// Total chlorine takes the free chlorine value just computed. No combined
						// chlorine result is produced on this disc.
						results.Add(runTCLTest(6, 11, new[] { -0.03803D, 4.0811D, 0.0889D, 0.19548D }, fc0.Value, true, 0));

						break;
					case 1:
						var fc1 = runFCLTest(2, 11, new[] { -0.05311D, 4.25893D, 0.20859D, 0.36556D }, false, 0);
						results.Add(fc1);

						results.Add(runTCLTest(6, 11, new[] { -0.03803D, 4.0811D, 0.0889D, 0.19548D }, fc1.Value, true, 0));

						break;
					case 2:
						// Sample 2 passes true instead of false, with the same coefficients as
						// samples 0 and 1.
						var fc2 = runFCLTest(2, 11, new[] { -0.05311D, 4.25893D, 0.20859D, 0.36556D }, true, 0);
						results.Add(fc2);
						break;
					case 3:
						// Sample 3 reads BIG from position 2, where the other samples read free
						// chlorine.
						results.Add(runBIGTest(2, 11, new[] { -54.1129810662D, 510.8065195049D, -963.1149142844D, 855.493753729D }));
						break;
				}
				results.Add(alkResult);

				results.Add(runpHavgTest(1, 11, pHData, alkResult.Value, 0));
			}
			else if (30 == tick)
			{
				RawCounts = Meter.run_scan();

				var tr = new TestResult();

				var pHData = new Dictionary<int, double[]>(4)
				{
					{ 40, new[]{6.22949,  4.83038, -4.0049,  1.34407}},
					{ 80, new[]{6.28081,  2.9239,  -1.15137, 0.19121}},
					{120, new[]{6.23477,  3.23593, -1.78586, 0.46703}},
					{200, new[]{6.29424,  2.80984, -1.4919,  0.41843}}
				};

				// Boron is computed before hardness but appended last, after CYA or SHOCK.
				var boronResult = runBORTest(9, 11, new[] { 193.7777958738D, -654.5586997556D, 847.4521906134D, -410.9225996854D });

				// Hardness is read with a single coefficient row under key 0.
				var ht = new Dictionary<int, double[]>(5)
				{
					{  0, new[] { -4.7047,  536.25,   -612.5,  535.53  }}
				};

				var hardness = new double[0];
				hardness = new[] { 0D, 1645D, -1850.2D, 1260.1D };

				results.Add(runHARDTest(4, 11, ht, 5, hardness, new decimal(0)));
				results.Add(runFETest(8, 11, new[] { -0.02386D, 2.4810D, 0.19D }));
				results.Add(runCUTest(3, 11, new[] { 0D, 8.633D, -0.4238D }));

				// CYA is added for any CurrentSample other than 2 or 3, including 0 and 1.
				if (CurrentSample != 2 && CurrentSample != 3)
				{
					results.Add(runCYATest(10, 11, new[] { 1.6880151519D, 65.7129127869D, -26.1710133909D, 14.2813677633D }));
				}

				if (CurrentSample == 3)
				{
					results.Add(runSHOCKTest(6, 11, new[] { 0D, 100.921778433D }));
				}

				results.Add(boronResult);
				Meter.set_spin_speed(0);
			}
		}
	}
}
