using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.BaseControls;
using static Selmerel.BaseControls.Common.DefaultManager;
using Selmerel.Persistence;

namespace Selmerel.WindowsControls
{
    public class DbConnectionMapsControlWithPopupEditWPF : DbConnectionMapsControlWPF
    {
        public DbConnectionMapsControlWithPopupEditWPF() : base()
        {
            //Made to visible for now for popup diaglog
            labelDatabaseConnectionDescription.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// The new info starts from the current provider and CreateNewTable flag, so the dialog
        /// edits only that provider.
        /// </summary>
        internal override void AddMap(DatabaseInfoMap map)
        {
            map.NewInfo = new DatabaseInfo
            {
                DataProvider = map.CurrentInfo.DataProvider,
                CreateNewTable = map.CurrentInfo.CreateNewTable
            };

            bool? dialogResult = EditMap(map);

            // On cancel the placeholder is discarded, leaving the map with no replacement; a null
            // result keeps it.
            if (dialogResult == false)
            {
                map.NewInfo = null;
            }
        }
        /// <summary>
        /// Requires map.NewInfo to be set, since its provider builds the dialog filter.
        /// </summary>
        internal override bool? EditMap(DatabaseInfoMap map)
        {
            var providerTypes = new List<DataProviderType>();
            providerTypes.Add(map.NewInfo.DataProvider);
            FormConnectionCollWPF formDBconn = new FormConnectionCollWPF();
            //создаем фильтр отображающий в комбобоксе только одного провайдера для редактирования
            formDBconn.DataProviderTypeFilter = providerTypes;
            //подготаливем необходимые данные для раскрывающегося списка
            //заполнение производиться с кэша
            formDBconn.RecentItems = new List<DataSource>(RetrieveRecentDataSources(providerTypes));
            formDBconn.CurrentInstance = new DataSource(map.NewInfo);
            //отключаем ComboBox со списком провайдеров
            formDBconn.DisableProviderTypeCombo = true;
            //включаем запрос имени БД, если его не указывать мы не получим список таблиц в подключениии
            //и таблица не сохраниться
            formDBconn.AskForDatabaseName = true;
            // всегда будем отображать Schema, если никогда не отображать можно просто не добавлять атрибут
            formDBconn.ShowSchema = true;

            if (formDBconn.ShowDialog() == true)
            {
                // The dialog's DatabaseInfo would replace CreateNewTable, so the earlier flag is
                // saved and put back.
                var tmpval = map.NewInfo.CreateNewTable;
                map.NewInfo = formDBconn.CurrentInstance.DatabaseInfo;
                map.NewInfo.CreateNewTable = tmpval;
            }

            // The grid is refreshed even on cancel so the view stays in step with the map.
            this._CurrentMap = map;
            RefreshGrid();
            return formDBconn.DialogResult;

        }

    }
}
