using System;
using System.Data;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

namespace JALLELIX.Entity
{
	/// <summary>IEntityManager interface provides an API which allows to insert, update and delete entities.
	/// <faq title="What is an Entity?">
	/// An entity is a object which maps a table, a row of the table matches an instance of the entity object.
	/// Entity must contain public properties which match a certain amount of columns of the table.
	/// </faq>
	/// </summary>
	///<seealso cref="T:JALLELIX.Entity.EntityManagerBase">EntityManagerBase class</seealso>
	public interface IEntityManager
	{
		/// <summary>
		/// Every operation takes an explicit transaction, so callers control when changes commit.
		/// </summary>
		void RegisterEntityAssembly(Assembly assembly, IDbTransaction transaction);

		void InsertEntity<T>(T entity, IDbTransaction transaction);
		void InsertEntity<T>(IList<T> entities, IDbTransaction transaction);

		/// <summary>
		/// The single-entity update returns an int, while the overloads for many entities return
		/// nothing.
		/// </summary>
		int UpdateEntity<T>(T entity, IDbTransaction transaction);
		void UpdateEntity<T>(IEnumerable<T> entities, IDbTransaction transaction);

		/// <summary>
		/// SetEntity is separate from InsertEntity and UpdateEntity and takes the same arguments.
		/// </summary>
		void SetEntity<T>(T entity, IDbTransaction transaction);
		void SetEntity<T>(IEnumerable<T> entities, IDbTransaction transaction);

		/// <summary>
		/// Lookup by identifier gives one entity; the overloads taking criteria give arrays.
		/// </summary>
		T GetEntity<T>(object identitifer, IDbTransaction transaction);
		object GetEntity(Type entityType, object identitifer, IDbTransaction transaction);

		T[] GetEntity<T>(CriteriaCollection criteria, IDbTransaction transaction);
		T[] GetEntity<T>(CriteriaCollection criteria, IEnumerable<OrderColumn> order, IDbTransaction transaction);
		object[] GetEntity(Type entityType, CriteriaCollection criteria, IDbTransaction transaction);
		object[] GetEntity(Type entityType, CriteriaCollection criteria, IEnumerable<OrderColumn> order, IDbTransaction transaction);

		void DeleteEntity<T>(object identitifer, IDbTransaction transaction);
		void DeleteEntity(Type entityType, object identitifer, IDbTransaction transaction);

		/// <summary>
		/// ListEntity returns a DataTable shaped by the query, not typed entity instances.
		/// </summary>
		DataTable ListEntity<T>(Query query, IDbTransaction transaction);
		DataTable ListEntity(Type entityType, Query query, IDbTransaction transaction);
	}
}
