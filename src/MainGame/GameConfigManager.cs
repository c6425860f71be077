/*
 * Reads energy and coin tuning values from the disperse config, picking each by a fixed id.
 */
using UnityEngine;

namespace MainGame
{
    class GameConfigManager
    {
        public GameConfigManager()
        {
        }

        public void InitFromConfig()
        {
            // InitFromConfig must run before the properties are read. An id missing from the
            // config leaves its property at 0, unknown ids are skipped, and a repeated id keeps
            // the last value.
            var configs = AlnoLor.ConfigManager.instance.GetConfig<AutoGen.DisperseConfig>().GetDataList();
            foreach(var config in configs)
            {
                switch (config.id)
                {
                    case 9000000:
                        energyRefreshCount = config.data;
                        break;
                    case 9000001:
                        energyAddCount = config.data;
                        break;
                    case 9000002:
                        coinRefreshCount = config.data;
                        break;
                    case 9000003:
                        coinAddCount = config.data;
                        break;
                }
            }
        }

        public int energyRefreshCount { get; private set; }
        public int energyAddCount { get; private set; }

        public int coinRefreshCount { get; private set; }
        public int coinAddCount { get; private set; }
    }
}
