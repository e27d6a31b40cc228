/*
 * Validates and completes configuration resources and keys before they are created or updated.
 * SetupNewModel and MakeupModel pick a default UTC timestamp, then dispatch on the model's runtime
 * type to private config or key handlers, and return the timestamp used. The config handlers drop
 * inherited keys and run the key handler on each remaining key, so one bad key fails the whole
 * config. Every rule violation throws EHubException with EHubError.InvalidArg, and some fields may
 * already have been changed when it is thrown. The injected ID service is used only to generate
 * IDs for new configurations.
 */
using System;
using System.Linq;
using System.Text.Json;
using CYLAREX.EDIUS.Hub.Models;
using CYLAREX.EDIUS.Hub.Repository;

namespace CYLAREX.EDIUS.Hub
{
    public class ModelService : IModelService
    {
        /// <summary>
        /// Generates configuration IDs; SetupNewConfig is its only caller in this class.
        /// </summary>
        private readonly IIDService _idSvc;

        public ModelService(IIDService idSvc)
        {
            _idSvc = idSvc;
        }

        /// <summary>
        /// Prepares the model and returns the creation time, which is the current UTC time when
        /// none is given. A model that is neither a ConfigurationResource nor a ConfigurationKey is
        /// left untouched, but the timestamp is still returned.
        /// </summary>
        public DateTime SetupNewModel<T>(T model, DateTime? created, string user) {
            if (created == null) {
                created = DateTime.UtcNow;
            }
            switch (model)
            {
                case ConfigurationResource config:
                    SetupNewConfig(config, created.Value, user);
                    break;
                // Keys carry no timestamp or user, so only key validation runs for them.
                case ConfigurationKey key:
                    SetupNewKey(key);
                    break;
            }

            return created.Value;
        }
        /// <summary>
        /// Works like SetupNewModel but for updates, with sourceModel as the stored version.
        /// Because sourceModel is cast with as, a null or differently typed source turns off every
        /// check against stored values.
        /// </summary>
        public DateTime MakeupModel<T>(T model, T sourceModel, DateTime? modified)
        {
            if (modified == null) {
                modified = DateTime.UtcNow;
            }
            switch (model)
            {
                case ConfigurationResource config:
                    MakeupConfig(config, sourceModel as ConfigurationResource, modified.Value);
                    break;
                case ConfigurationKey key:
                    MakeupKey(key, sourceModel as ConfigurationKey);
                    break;
            }

            return modified.Value;
        }


        /// <summary>
        /// Validates a client-supplied new configuration, then fills the server-side fields:
        /// timestamps, owning user and generated ID. The user is rewritten before the ID is built,
        /// so an App config's ID gets a null user and a User config's ID gets the request user,
        /// never the client's value.
        /// </summary>
        private void SetupNewConfig(ConfigurationResource config, DateTime created, string user)
        {
            // コンフィグレーションIDが指定されていたら例外
            if (config.id != null) {
                throw new EHubException(EHubError.InvalidArg);
            }

            // コンフィグレーションタイプがなければ例外
            if (config.configurationType == null) {
                throw new EHubException(EHubError.InvalidArg);
            }
            // Any configurationType other than User or App skips the user check.
            if ((ConfigurationType)config.configurationType == ConfigurationType.User)
            {
                // コンフィグレーションタイプがユーザーで、ユーザー名がリクエストユーザー名と異なっていたら例外
                if (config.user != null && config.user != user) {
                    throw new EHubException(EHubError.InvalidArg);
                }
            }
            else if ((ConfigurationType)config.configurationType == ConfigurationType.App)
            {
                // コンフィグレーションタイプがアプリケーションで、ユーザー名が指定されていたら例外
                if (config.user != null) {
                    throw new EHubException(EHubError.InvalidArg);
                }
            }

            // 環境がなければ例外
            if (string.IsNullOrEmpty(config.workspace)) {
                throw new EHubException(EHubError.InvalidArg);
            }

            // クラスコードがなければ例外
            if (string.IsNullOrEmpty(config.classId)) {
                throw new EHubException(EHubError.InvalidArg);
            }

            // 作成日時、更新日時を同じ値に設定
            config.created = config.modified = created;

            // 新規作成の場合はサーバー側でユーザー名を設定
            // コンフィグレーションタイプがアプリケーションの場合はユーザー名nullで上書きしているのでご注意。
            config.user = (ConfigurationType)config.configurationType == ConfigurationType.App ? null : user;

            // コンフィグレーションIDを生成し設定
            config.id = _idSvc.CreateConfigurationId(config.user, config.classId, config.workspace);

            // 継承されたキーはインポートしない
            config.keys = config.keys?.Where(item => item.inherited == null || item.inherited == false).ToList();
            // Each key left after dropping inherited ones must have a non-empty key. Since
            // inherited true was already filtered out, SetupNewKey's inherited check cannot fire
            // here. A null keys list stays null and nothing runs.
            config.keys?.ForEach(item => {   // 新規キーを設定
                SetupNewKey(item);
            });
        }

        /// <summary>
        /// Prepares an incoming configuration for update. It fills created from the stored version
        /// or from modified, always restamps modified and completes the keys. It then checks
        /// required fields and that id, configurationType, user, classId and workspace match
        /// sourceModel. Example: with model.created null, sourceModel null and modified M, both
        /// created and modified become M.
        /// </summary>
        private void MakeupConfig(ConfigurationResource model, ConfigurationResource sourceModel, DateTime modified)
        {
            // 作成日時がなければ設定 sourceModelから取得できない場合は更新日時で設定
            model.created ??= sourceModel?.created ?? modified;
            // 更新日時は常に上書き
            model.modified = modified;

            // 継承されたキーはインポートしない
            model.keys = model.keys?.Where(item => item.inherited == null || item.inherited == false).ToList();
            // Keys are passed with no source, so each kept key must carry its own non-empty key.
            // These key checks run before the config's own field checks.
            model.keys?.ForEach(item => {   // キーを補完
                MakeupKey(item, null);
            });

            // コンフィグレーションIDがなければ例外
            if ( string.IsNullOrEmpty(model.id)) {
                throw new EHubException(EHubError.InvalidArg);
            }

            // コンフィグレーションタイプがなければ例外
            if ( model.configurationType == null) {
                throw new EHubException(EHubError.InvalidArg);
            }
            // Unlike creation, the user is not filled in here, so a User config must already name
            // its user.
            if ( (ConfigurationType)model.configurationType == ConfigurationType.User)
            {
                // コンフィグレーションタイプがユーザーでユーザー名がなければ例外
                if (string.IsNullOrEmpty(model.user)) {
                    throw new EHubException(EHubError.InvalidArg);
                }
            }
            else if ((ConfigurationType)model.configurationType == ConfigurationType.App)
            {
                // コンフィグレーションタイプがアプリケーションでユーザー名があったら例外
                if (model.user != null) {
                    throw new EHubException(EHubError.InvalidArg);
                }
            }

            // クラスIDがなければ例外
            if ( string.IsNullOrEmpty(model.classId)) {
                throw new EHubException(EHubError.InvalidArg);
            }

            // 環境がなければ例外
            if ( string.IsNullOrEmpty(model.workspace)) {
                throw new EHubException(EHubError.InvalidArg);
            }

            // 元データの上書きしない項目を検査
            if(sourceModel != null) {
                // コンフィグレーションIDが異なっていたら例外
                if (model.id != sourceModel.id) {
                    throw new EHubException(EHubError.InvalidArg);
                }
                // コンフィグレーションタイプが異なっていたら例外
                if (model.configurationType != sourceModel.configurationType) {
                    throw new EHubException(EHubError.InvalidArg);
                }
                // ユーザー名が異なっていたら例外
                if (model.user != sourceModel.user) {
                    throw new EHubException(EHubError.InvalidArg);
                }
                // クラスIDが異なっていたら例外
                if (model.classId != sourceModel.classId) {
                    throw new EHubException(EHubError.InvalidArg);
                }
                // 環境が異なっていたら例外
                if (model.workspace != sourceModel.workspace) {
                    throw new EHubException(EHubError.InvalidArg);
                }
            }

            // 全てOK
        }

        /// <summary>
        /// Validates a key for creation: the key name is required, and inherited may be null or
        /// false but not true. Nothing is filled in.
        /// </summary>
        private void SetupNewKey(ConfigurationKey model)
        {
            // キーがなければ例外
            if (string.IsNullOrEmpty(model.key)) {
                throw new EHubException(EHubError.InvalidArg);
            }

            // 継承されたキー指定なら例外
            if (model.inherited != null) {
                if ( (bool)model.inherited) {
                    throw new EHubException(EHubError.InvalidArg);
                }
            }
        }

        /// <summary>
        /// Completes a key for update by taking the key name from sourceModel only when model.key
        /// is null, then validates it. Example: model.key null with source key "k1" becomes "k1",
        /// and the match check passes. A model.key of "" stays "" and throws, because ??= replaces
        /// only null.
        /// </summary>
        private void MakeupKey(ConfigurationKey model, ConfigurationKey sourceModel)
        {
            model.key ??= sourceModel?.key;

            // コンフィグレーションキーがなければ例外
            if ( string.IsNullOrEmpty(model.key)) {
                throw new EHubException(EHubError.InvalidArg);
            }

            // 継承されたキー指定なら例外
            if (model.inherited != null) {
                if ( (bool)model.inherited) {
                    throw new EHubException(EHubError.InvalidArg);
                }
            }

            // 元データの上書きしない項目を検査
            if(sourceModel != null) {
                // キーが異なっていたら例外
                if (model.key != sourceModel.key) {
                    throw new EHubException(EHubError.InvalidArg);
                }
            }

            // 全てOK
        }
    }
}
