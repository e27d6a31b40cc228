/*
 * Validates and stamps configuration and key models before they are stored. SetupNewModel prepares
 * a new model: it rejects an existing id, fills created and modified, sets or clears the owning
 * user, and asks IIDService for an id built from user, classId and workspace. MakeupModel prepares
 * a replacement: it keeps the earlier created time, refreshes modified, and checks that identity
 * fields match the source model. Both drop keys flagged inherited and check the keys that remain,
 * and both report bad input by throwing EHubException with InvalidArg.
 */
using System;
using System.Linq;
using CYLAREX.EDIUS.Hub.Models;

namespace CYLAREX.EDIUS.Hub.ConfigStore
{
    public class ModelService : IModelService
    {
        private readonly IIDService _idSvc;

        public ModelService(IIDService idSvc)
        {
            _idSvc = idSvc;
        }

        public DateTime SetupNewModel<T>(T model, DateTime? created, string user)
        {
            // A null created becomes the current UTC time, and that same value is returned.
            created ??= DateTime.UtcNow;

            // Dispatches on runtime type; a model that is neither ConfigurationResource nor
            // ConfigurationKey is left unchanged, but the timestamp is still returned.
            switch (model)
            {
            case ConfigurationResource config:     SetupNewConfig(config, created.Value, user);  break;
            case ConfigurationKey key:             SetupNewKey(key);  break;
            }
            return created.Value;
        }

        public DateTime MakeupModel<T>(T model, T sourceModel, DateTime? modified)
        {
            modified ??= DateTime.UtcNow;

            switch (model)
            {
            // sourceModel is cast with as, so a source of another type becomes null and the
            // comparisons against it are skipped.
            case ConfigurationResource config:     MakeupConfig(config, sourceModel as ConfigurationResource, modified.Value);  break;
            case ConfigurationKey key:             MakeupKey(key, sourceModel as ConfigurationKey);  break;
            }
            return modified.Value;
        }

        #region Config

        private void SetupNewConfig(ConfigurationResource config, DateTime created, string user)
        {
            // A new config must not carry an id, because the id is generated below.
            if (config.id != null)
                throw new EHubException(EHubError.InvalidArg);
            if (config.configurationType == null)
                throw new EHubException(EHubError.InvalidArg);
            // A User config may name no user or the calling user; a System config must name no
            // user; any other type skips these owner checks.
            if (config.configurationType == ConfigurationType.User)
            {
                if (config.user != null && config.user != user)
                    throw new EHubException(EHubError.InvalidArg);
            }
            else if (config.configurationType == ConfigurationType.System)
            {
                if (config.user != null)
                    throw new EHubException(EHubError.InvalidArg);
            }

            if (string.IsNullOrEmpty(config.workspace))
                throw new EHubException(EHubError.InvalidArg);
            if (string.IsNullOrEmpty(config.classId))
                throw new EHubException(EHubError.InvalidArg);

            config.modified = config.created = created;
            // A System config ends with user null, and every other type gets the caller, so a User
            // config sent with user null by caller "u1" is stored with user "u1".
            config.user     = config.configurationType == ConfigurationType.System ? null : user;

            // The id is made after user is settled, so a System config passes null as its user.
            config.id       = _idSvc.CreateConfigurationId(config.user, config.classId, config.workspace);
            // Keys marked inherited are dropped before they are checked, so SetupNewKey's
            // inherited check never fires from here; a null keys list stays null.
            config.keys     = config.keys?.Where(item => (item.inherited ?? false) == false).ToList();
            config.keys?.ForEach(item => { SetupNewKey(item); });
        }

        private void MakeupConfig(ConfigurationResource model, ConfigurationResource sourceModel, DateTime modified)
        {
            // created falls back first to the source's value and then to modified, so an update
            // with no created and a source created at time T keeps T.
            model.created = model.created ?? sourceModel?.created;
            model.created = model.created ?? modified;

            model.modified = modified;

            model.keys     = model.keys?.Where(item => (item.inherited ?? false) == false).ToList();
            // Each remaining key is checked without a source key, so it must carry its own
            // non-empty name.
            model.keys?.ForEach(item => { MakeupKey(item, null); });

            // Unlike a new config, an update must already carry an id, and a User config must have
            // a non-empty user because nothing fills it in.
            if (string.IsNullOrEmpty(model.id))
                throw new EHubException(EHubError.InvalidArg);
            if (model.configurationType == null)
                throw new EHubException(EHubError.InvalidArg);
            if (model.configurationType == ConfigurationType.User)
            {
                if (string.IsNullOrEmpty(model.user))
                    throw new EHubException(EHubError.InvalidArg);
            }
            else if (model.configurationType == ConfigurationType.System)
            {
                if (model.user != null)
                    throw new EHubException(EHubError.InvalidArg);
            }
            if (string.IsNullOrEmpty(model.classId))
                throw new EHubException(EHubError.InvalidArg);
            if (string.IsNullOrEmpty(model.workspace))
                throw new EHubException(EHubError.InvalidArg);

            // With a source model, id, type, user, classId and workspace cannot change: any
            // difference is rejected, so these fields keep their values from creation.
            if (sourceModel != null)
            {
                if (model.id != sourceModel.id)
                    throw new EHubException(EHubError.InvalidArg);
                if (model.configurationType != sourceModel.configurationType)
                    throw new EHubException(EHubError.InvalidArg);
                if (model.user != sourceModel.user)
                    throw new EHubException(EHubError.InvalidArg);
                if (model.classId != sourceModel.classId)
                    throw new EHubException(EHubError.InvalidArg);
                if (model.workspace != sourceModel.workspace)
                    throw new EHubException(EHubError.InvalidArg);
            }
        }
        #endregion

        #region Key

        private void SetupNewKey(ConfigurationKey model)
        {
            if (string.IsNullOrEmpty(model.key))
                throw new EHubException(EHubError.InvalidArg);
            // An explicit inherited value of true is rejected, while null or false pass.
            if (model.inherited.HasValue && model.inherited.Value)
                throw new EHubException(EHubError.InvalidArg);
        }

        private void MakeupKey(ConfigurationKey model, ConfigurationKey sourceModel)
        {
            // A missing key name is copied from the source key, so an update may omit it; it must
            // then be non-empty and equal to the source's name.
            model.key ??= sourceModel?.key;
            if (string.IsNullOrEmpty(model.key))
                throw new EHubException(EHubError.InvalidArg);
            if (model.inherited.HasValue && model.inherited.Value)
                throw new EHubException(EHubError.InvalidArg);

            if (sourceModel != null)
            {
                if (model.key != sourceModel.key)
                    throw new EHubException(EHubError.InvalidArg);
            }
        }
        #endregion
    }
}
