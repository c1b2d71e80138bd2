/*
 * Runs one measurement series for this disc, keyed by tick number. Tick 0 spins to 5000 and tick 9
 * slows to 300. Tick 15 scans and reports BIG, ALK and pHavg. Tick 30 scans again, reports
 * hardness, FE, CU, boron and SHOCK, then sets the spin to 0. Each scan replaces the inherited
 * RawCounts, which the run*Test helpers from SpinDisk then read. Any other tick does nothing.
 */
using System.Collections.Generic;
using AllaTec.UniversalTestFactorCodes;
using WaterLinkConnectServer.DeviceAPI;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
	public class Disk401 : SpinDisk
	{
		public Disk401()
		{ }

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
					{ 40, new[]{6.22949,  4.83038, -4.0049,  1.34407}},
					{ 80, new[]{6.28081,  2.9239,  -1.15137, 0.19121}},
					{120, new[]{6.23477,  3.23593, -1.78586, 0.46703}},
					{200, new[]{6.29424,  2.80984, -1.4919,  0.41843}}
				};

				// Alkalinity is computed first because runpHavgTest below needs alkResult.Value.
				// It is still added to results after BIG.
				var alkResult = runALKTest(7, 11, new[] { -44.179D, 403.75998D, -435.83857D, 276.62664D }, 0);

				results.Add(runBIGTest(2, 11, new[] { -54.1129810662D, 510.8065195049D, -963.1149142844D, 855.493753729D }));

				results.Add(alkResult);

				results.Add(runpHavgTest(1, 11, pHData, alkResult.Value, 0));
			}
			else if (30 == tick)
			{
				RawCounts = Meter.run_scan();

				// Boron is measured before hardness because its value is passed into runHARDTest.
				// It is appended to results only after CU.
				var boronResult = runBORBeadTest(9, 11, new[] { -10.994, 32.138, 6.3945 });

				var ht = new Dictionary<int, double[]>(5)
				{
					{  0, new[] { -4.7047,  536.25,   -612.5,  535.53  }},
					{ 20, new[] { -3.0351,  472.37,   -183.84, 240.76  }},
					{ 40, new[] { -5.1576,  668.95,   -808.17, 886.57  }},
					{ 60, new[] { -2.7553,  642.75,   -425.78, 542.28  }},
					{ 80, new[] {  1.6889,  720.17,   -652.62, 1027.9  }}
				};

				var hardness = new[] { 0, 1645D, -1850.2D, 1260.1D };

				results.Add(runHARDTest(4, 11, ht, 5, hardness, boronResult.Value));
				results.Add(runFETest(8, 11, new[] { -0.02386D, 2.4810D, 0.19D }));
				results.Add(runCUTest(3, 11, new[] { 0D, 8.633D, -0.4238D }));
				results.Add(boronResult);
				results.Add(runSHOCKTest(6, 11, new[] { 0D, 100.921778433D }));
				Meter.set_spin_speed(0);
			}
        }
	}
}
