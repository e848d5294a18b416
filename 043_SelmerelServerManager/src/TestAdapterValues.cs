/*
 * Fills an ApiStatReportingAdapter with random sample statistics: a request rate, five recent
 * entries, seven daily request counts and five code counts. Adapter must be assigned before
 * FillDataSet is called. Each call replaces all three lists with new ones rather than appending to
 * them.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.ServerManager
{
    public class TestAdapterValues
    {
        public ApiStatReportingAdapter Adapter { get; set; }
        
        // This class is used for testing purposes only
        private Random random = new Random();
        public TestAdapterValues()
        {
           
        }

        public void FillDataSet()
        {
            // Random.Next excludes its upper bound, so every random count here falls in 0 to 99.
            Adapter.requestPerSecond = random.Next(0, 100);
            Adapter.MostRecentData = new List<ApiStatReportingData>();

            for (int i = 0; i < 5; i++)
            {
                // Names run from TEST_0 to TEST_9 and may repeat; dates fall up to 29 days back.
                Adapter.MostRecentData.Add(new ApiStatReportingData(
                    random.Next(0, 100),
                    $"TEST_{random.Next(0, 10)}",
                    random.Next(0, 100),
                    "Test Comment",
                    DateTime.Now.AddDays(-random.Next(0, 30))
                ));
            }

            Adapter.RequestData = new List<ApiStatReportingRequestData>();

            // Each entry is dated i days back, so index 0 is today and index 6 is six days ago.
            for (int i = 0; i < 7; i++)
            {
                Adapter.RequestData.Add(new ApiStatReportingRequestData(
                    random.Next(0, 100),
                    DateTime.Now.AddDays(-i)
                ));
            }

            Adapter.CodeData = new List<ApiStatReportingCodeData>();

            for (int i = 0; i < 5; i++)
            {
                // The code is built from the loop index, so i = 2 gives "202" and i = 0 gives
                // "000".
                Adapter.CodeData.Add(new ApiStatReportingCodeData(
                    $"{i}0{i}",
                    random.Next(0, 100)
                ));
            }
        }
    }
}
