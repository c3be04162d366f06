/*
 * Builds the department views once the common profile reports it has loaded. Start subscribes the
 * component to the ProfileCommon static, and OnDestroy removes it. When ProfileLoaded arrives,
 * Reaction fetches the department data and InitDepartments creates one prefab instance per item
 * under departmentsRoot.
 */
using UnityEngine;

namespace CyreLor
{
    public class DepartmentsView : MonoBehaviour, ISubscriber
    {
        //---------------------------------------------------------------------------//
        // VARIABLES
        //---------------------------------------------------------------------------//

        [SerializeField]
        Transform departmentsRoot;

        //---------------------------------------------------------------------------//
        // ISubscriber IMPLEMENTATION
        //---------------------------------------------------------------------------//

        public virtual string Description
        {
            get { return "[" + "DepartmentsView" + "] " + this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// Only ProfileLoaded is acted on and every other message is ignored. Each ProfileLoaded
        /// runs the whole build again, so a repeated message adds a second set of views next to the
        /// first.
        /// </summary>
        public virtual void Reaction(Message message, params object[] parameters)
        {
            switch (message)
            {
                case Message.ProfileLoaded:
                    DataDepartments departments = ExtensionsBase.GetDatas<DataDepartments>(ReferenceType.Department);
                    InitDepartments(departments);
                    break;

                default:
                    break;
            }
        }

        private void InitDepartments(DataDepartments departments)
        {
            foreach (var item in departments.Items)
            {
                // Items are cast with as, so an item that is not a DataDepartment becomes null
                // before its Reference is read.
                DataDepartment dept = item as DataDepartment;
                CreateDepartment(dept.Reference, dept);
            }
        }

        private void CreateDepartment(ReferenceDepartment reference, DataDepartment data)
        {
            // The prefab is loaded from the Resources path held in reference.Prefab, and the
            // instance is named after the reference Id. Parenting with worldPositionStays false
            // keeps the prefab's local layout relative to departmentsRoot. Create then receives
            // both the reference and the data.
            var depView = Instantiate(Resources.Load<DepartmentView>(reference.Prefab));
            depView.name = reference.Id;
            depView.transform.SetParent(departmentsRoot, false);
            depView.Create(reference, data);
        }

        private void Start()
        {
            ExtensionsBase.AddSubscriber(StaticType.ProfileCommon, this);
        }

        private void OnDestroy()
        {
            ExtensionsBase.RemoveSubscriber(StaticType.ProfileCommon, this);
        }
    }
}
