/*
 * Runs the same three-wedge tick schedule as Disk501. It records readings at tick 1 and spins up
 * and back down at ticks 2 and 5. At tick 15 it rescans and reports chlorine and pH for each wedge
 * whose readings crossed the thresholds. The change thresholds here are 0.9 instead of 0.8, and
 * the chlorine coefficients differ. The wedges array links the tick-1 and tick-15 scans, so their
 * order matters.
 */
using AllaTec.UniversalTestFactorCodes;
using System.Collections.Generic;
using WaterLinkConnectServer.DeviceAPI;

namespace WaterLinkConnectServer.Devices.SpinClassic.Discs
{
	public class Disk503 : SpinDisk
	{
		public Disk503()
		{
			length = 16;
		}

		/// <summary>
		/// Stores the tick-1 readings per wedge. Its length of 3 drives both loops.
		/// </summary>
		protected Wedge[] wedges = new Wedge[3];

		public override void runTestSeries(int tick, List<TestResult> results)
		{
			if (tick == 0)
			{
				Meter.set_spin_speed(300);
			}
			else if (1 == tick)
			{
				RawCounts = Meter.run_scan();

				for (var i = 0; i < wedges.Length; i++)
				{
					// For wedge i, positions i*4+1 and i*4+4 are read, so wedge 2 uses 9 and 12.
					// Both the 428+568 sum and the 635 value are kept for tick 15.
					wedges[i].A428A568 = abs(RawCounts[428][i * 4 + 1], RawCounts[428][i * 4 + 4]) + abs(RawCounts[568][i * 4 + 1], RawCounts[568][i * 4 + 4]);

					wedges[i].A635 = abs(RawCounts[635][i * 4 + 1], RawCounts[635][i * 4 + 4]);
				}
			}
			else if (2 == tick)
			{
				Meter.set_spin_speed(3500);
			}
			else if (5 == tick)
			{
				Meter.set_spin_speed(300);
			}
			else if (15 == tick)
			{
				RawCounts = Meter.run_scan();

				for (var i = 0; i < wedges.Length; i++)
				{
					// A wedge qualifies in one of two cases. Its 428+568 sum rose past 0.9, for
					// example from 0.6 to 1.1. Or its 635 value dropped below 0.15 from above it
					// while the tick-1 sum exceeded 0.9.
					if (wedges[i].A428A568 < 0.9 && abs(RawCounts[428][i * 4 + 1], RawCounts[428][i * 4 + 4]) + abs(RawCounts[568][i * 4 + 1], RawCounts[568][i * 4 + 4]) > .9 || wedges[i].A635 > 0.15 && abs(RawCounts[635][i * 4 + 1], RawCounts[635][i * 4 + 4]) < 0.15 && wedges[i].A428A568 > 0.9)
					{
						var tr = new TestResult();

						var combined = new TestResult();

						// Samples 0 and 1 report free, total and combined chlorine. Sample 2
						// reports free chlorine only. Other values skip chlorine entirely.
						switch (CurrentSample)
						{
							case 0:
								var fc0 = runFCLTest(
									(i * 4 + 2), (i * 4 + 4),
									new[]
									{ 0D, 3.8459D, 1.5838D, 0.40245D },
									false, 0);

								// Total chlorine takes fc0.Value, so free chlorine must be
								// computed first.
								var tc0 = runTCLTest((i * 4 + 3), (i * 4 + 4),
									new[]
									{ -0.17471D, 3.7939D, 1.0887D, 0.32262D },
									fc0.Value,
									true, 0);
								results.Add(fc0);
								results.Add(tc0);
								results.Add(new TestResult { Name = "Combined Cl", FactorCode = TestFactorCode.CHLORINE, Decimals = 2, Value = tc0.Value - fc0.Value, State = "=", Units = "ppm" });
								break;
							case 1:
								var fc1 = runFCLTest(
									(i * 4 + 2), (i * 4 + 4),
									new[]
									{ 0D, 3.8459D, 1.5838D, 0.40245D },
									false, 0);

								var tc1 = runTCLTest((i * 4 + 3), (i * 4 + 4),
									new[]
									{ -0.17471D, 3.7939D, 1.0887D, 0.32262D },
									fc1.Value,
									true, 0);
								results.Add(fc1);
								results.Add(tc1);
								results.Add(new TestResult { Name = "Combined Cl", FactorCode = TestFactorCode.CHLORINE, Decimals = 2, Value = tc1.Value - fc1.Value, State = "=", Units = "ppm" });
								break;
							case 2:
								var fc2 = runFCLTest(
									(i * 4 + 2), (i * 4 + 4),
									new[]
									{ 0.087541D, 14.279D, -2.2989D, 1.183D },
									true, 0);
								results.Add(fc2);
								break;
						}

						// pH is added for every qualifying wedge, whatever CurrentSample is.
						results.Add(runpHTest((i * 4 + 1), (i * 4 + 4), new[] { 6.23477D, 3.23593D, -1.78586D, 0.46703D }));
					}
				}
				Meter.set_spin_speed(0);
			}
		}
	}
}
