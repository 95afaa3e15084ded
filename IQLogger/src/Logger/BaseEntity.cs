using System;
using System.Collections.Generic;
using System.Linq;
using IQLogger.Logger.Validators;
using LiteDB;
using Newtonsoft.Json;

namespace IQLogger.Logger
{
    /// <summary>
    /// What projects and drillholes share: identity, state and the validation that fills Errors.
    /// </summary>
    public abstract class BaseEntity
    {
        public Guid Id { get; set; }
        public StatusEnum Status { get; set; }
        public SyncStatusEnum SyncStatus { get; set; }
        public CreatedAtEnum Created { get; set; }

        /// <summary>
        /// The messages of the last validation, each naming its field.
        /// </summary>
        [BsonIgnore]
        [JsonIgnore]
        public List<string> Errors { get; } = new List<string>();

        /// <summary>
        /// Required, at most maxLength characters and not among existingNames. With a selected
        /// entity, the name standing for that same entity in existingEntities is no clash.
        /// </summary>
        protected void ValidateText(string text, int maxLength, IEnumerable<string> existingNames, string field,
            BaseEntity selectedEntity = null, IEnumerable<BaseEntity> existingEntities = null)
        {
            var takenNames = existingNames;
            if (selectedEntity != null && existingEntities != null)
            {
                takenNames = existingNames.Zip(existingEntities, (name, entity) => new { name, entity })
                    .Where(x => !x.entity.Id.Equals(selectedEntity.Id))
                    .Select(x => x.name);
            }
            AddError(ValidationRules.Text(text, maxLength, takenNames, field));
        }

        protected void ValidateRange(double? value, double minimum, double maximum, string field, string unit)
        {
            AddError(ValidationRules.Range(value, minimum, maximum, field, unit));
        }

        protected void ValidateList(IList<string> items, string field)
        {
            AddError(ValidationRules.List(items, field));
        }

        private void AddError(string error)
        {
            if (error != null)
            {
                Errors.Add(error);
            }
        }
    }
}
