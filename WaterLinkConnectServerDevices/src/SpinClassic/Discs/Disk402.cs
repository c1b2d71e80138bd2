/*
 * Follows the same tick schedule as Disk401. The spin goes to 5000 at tick 0 and to 300 at tick 9.
 * A scan at tick 15 reports BIG, ALK and pHavg. A scan at tick 30 reports hardness, FE, CU, boron
 * and SHOCK, and then the spin is set to 0. Unlike Disk401, hardness comes from runHARDCOTest with
 * one coefficient array, so the boron value does not feed into it.
 */
using System.Collections.Generic;
using AllaTec.UniversalTestFactorCodes;
using WaterLinkConnectServer.DeviceAPI;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
	public class Disk402 : SpinDisk
	{
		public Disk402()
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

				var alkResult = runALKTest(7, 11, new[] { -44.179D, 403.75998D, -435.83857D, 276.62664D }, 0);

				results.Add(runBIGTest(2, 11, new[] { -54.1129810662D, 510.8065195049D, -963.1149142844D, 855.493753729D }));

				results.Add(alkResult);

				// pHavg takes alkResult.Value, so runALKTest above has to run before this call.
				results.Add(runpHavgTest(1, 11, pHData, alkResult.Value, 0));
			}
			else if (30 == tick)
			{
				RawCounts = Meter.run_scan();

				// Boron is measured here but appended only after CU.
				var boronResult = runBORBeadTest(9, 11, new[] { -10.994, 32.138, 6.3945 });

				var ht = new Dictionary<int, double[]>(5);

				results.Add(runHARDCOTest(4, 11, new[] { -10.243, 354.03, -307.03, 202.8 }));
				results.Add(runFETest(8, 11, new[] { -0.02386D, 2.4810D, 0.19D }));
				results.Add(runCUTest(3, 11, new[] { 0D, 8.633D, -0.4238D }));
				results.Add(boronResult);
				results.Add(runSHOCKTest(6, 11, new[] { 0D, 100.921778433D }));
				Meter.set_spin_speed(0);
			}
        }
	}
}
