using CyreLor;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The common scene, whose profile and tables hold the departments, rooms and workplaces, with
    /// its office: the departments view, which builds a view per department and per room once the
    /// profile has loaded.
    /// </summary>
    public static class DepartmentsScene
    {
        public static GameObject Build()
        {
            GameObject services = CommonScene.Build();
            // The room an empty department starts with is an inspector field of the department.
            Prefabs.Set(services.GetComponent<ReferencesContainer>().GetRefs<ReferenceDepartments>(ReferenceType.Department)
                .GetRef<ReferenceDepartment>("departments.office"), "roomReference", "rooms.desk");
            GameObject office = new GameObject("Departments");
            Prefabs.Set(office.AddComponent<DepartmentsView>(), "departmentsRoot", office.transform);
            return services;
        }
    }
}
