/*
 * Static in-memory lights, targets and named stores shared by the tests and the console flow. Init
 * must run first, because all three collections start as null and every other method adds to or
 * reads them. Targets get addresses 1, 2, 3 and so on in creation order, and a light refers to up
 * to four targets through its SetAddr slots, where 0 marks an empty slot or a name that did not
 * resolve.
 */
namespace JaldaLin.Keypad
{
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System;

    /// <summary>
    /// 実機のコンソールのもろもろをエミュレートした fake データクラス
    /// </summary>
    public static class KeypadData
    {
        public static List<KeypadLight> Lights = null;

        public static List<KeypadTarget> Targets = null;

        /// <summary>
        /// Named selections, looked up by KeypadTest.AssertStore by name.
        /// </summary>
        public static Dictionary<string, List<KeypadLight>> Store = null;

        public static void Init()
        {
            Lights = new List<KeypadLight>();
            Targets = new List<KeypadTarget>();
            Store = new Dictionary<string, List<KeypadLight>>();
        }

        /// <summary>
        /// 単体ライト生成
        /// テスト用
        /// </summary>
        public static void CreateLights(params int[] fixtureNumbers)
        {
            foreach (var fixtureNumber in fixtureNumbers)
            {
                var light = new KeypadLight
                {
                    FixtureNumber = fixtureNumber,
                    SetAddr = new int[4],
                    State = State.FixtureNumber,
                };
                Lights.Add(light);
            }
        }

        /// <summary>
        /// 未登録か未色付け単体ライト生成
        /// デモ用
        /// </summary>
        public static void CreateLights(int count = 4, State type = State.New)
        {
            // Lights made here get no fixture number, so their FixtureNumber stays 0.
            for (int i = 0; i < count; i++)
            {
                var light = new KeypadLight
                {
                    SetAddr = new int[4],
                    State = type,
                };

                Lights.Add(light);
            }
        }

        /// <summary>
        /// ライトにセットを割り当てる
        ///
        /// サーバー連携は行っていない
        /// テスト用
        /// </summary>
        public static void CreateSets(int fixtureNumber, params string[] targets)
        {
            // More than four names cannot fit the four SetAddr slots, so the call triggers
            // Debugger.Break and returns without changing anything; an unknown fixture number does
            // the same.
            if (targets.Length > 4)
            {
                Debugger.Break();
                return;
            }

            KeypadLight light = Lights.FirstOrDefault(l => l.FixtureNumber == fixtureNumber);
            if (light == null)
            {
                Debugger.Break();
                return;
            }

            // Each name creates a new target even when that name already exists, numbered
            // Targets.Count + 1. With two targets present, names A and B get addresses 3 and 4 and
            // fill slots 0 and 1. Because GetSetAddr returns the first target with a name, a
            // repeated name resolves to its earliest address.
            for (int i = 0; i < targets.Length; i++)
            {
                var name = targets[i];
                var target = new KeypadTarget
                {
                    Name = name,
                    Address = Targets.Count + 1,
                };
                Targets.Add(target);

                var setAddr = GetSetAddr(name);
                light.SetAddr[i] = setAddr;
            }
        }

        /// <summary>
        /// Only lights are created here, no targets, so unless CreateSets has already made targets
        /// named Target_1 or Target_2, both names resolve to 0 and lights 4 and 5 hold only zero
        /// slots.
        /// </summary>
        public static void CreateTestData()
        {
            var set1 = "Target_1";
            var set2 = "Target_2";

            Add(fixtureNumber: 1);
            Add(fixtureNumber: 2);
            Add(fixtureNumber: 3);
            Add(fixtureNumber: 4, set1: set1);
            Add(fixtureNumber: 5, set1: set1, set2: set2);
            Add(fixtureNumber: 6);

            Add(fixtureNumber: 10);
            Add(fixtureNumber: 11);
        }

        private static void Add(
            int fixtureNumber,
            string set1 = null,
            string set2 = null,
            string set3 = null,
            string set4 = null)
        {
            var light = new KeypadLight
            {
                FixtureNumber = fixtureNumber,
                SetAddr = new int[4],
                State = State.FixtureNumber,
            };

            var set1Addr = GetSetAddr(set1);
            var set2Addr = GetSetAddr(set2);
            var set3Addr = GetSetAddr(set3);
            var set4Addr = GetSetAddr(set4);

            light.SetAddr[0] = set1Addr;
            light.SetAddr[1] = set2Addr;
            light.SetAddr[2] = set3Addr;
            light.SetAddr[3] = set4Addr;

            Lights.Add(light);
        }

        /// <summary>
        /// Returns 0 for a null name or for no match, and otherwise the first match's address.
        /// Name.Equals is called on each target, so a target whose Name is null throws.
        /// </summary>
        public static int GetSetAddr(string name)
        {
            if (name == null)
            {
                return 0;
            }

            KeypadTarget set = Targets.FirstOrDefault(t => t.Name.Equals(name));
            if (set == null)
            {
                return 0;
            }

            return set.Address;
        }
    }
}
