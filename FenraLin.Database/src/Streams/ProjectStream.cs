/*
 * Publishes the project list returned by ProjectQuery.AllProjects. Any insert, delete or
 * modification of Project objects, plus one start-up call with "init", triggers a reload that
 * pushes a new list on Projects.
 */
using System;
using System.Collections.Generic;
using FenraLin.Database.Extensions;
using FenraLin.Database.Models;
using FenraLin.Database.Queries;
using Realms;
using System.Linq;
using System.Reactive.Subjects;

namespace FenraLin.Database.Streams
{
    public class ProjectStream : BaseStream
    {
        private readonly ProjectQuery _projectQuery;

        /// <summary>
        /// Seeded with an empty list, which new subscribers see until the first load.
        /// </summary>
        private readonly BehaviorSubject<List<Project>> _projects = new BehaviorSubject<List<Project>>(new List<Project>());
        public IObservable<List<Project>> Projects => _projects;

        public ProjectStream(RealmProvider realmProvider, ProjectQuery projectQuery) : base(realmProvider)
        {
            _projectQuery = projectQuery;
            Initialize();
        }
        
        protected override void SubscribeToData(Realm realm)
        {
            realm.All<Project>().SubscribeForNotifications((sender, changes, error) =>
            {
                // A null change set marks Realm's first callback, so the initial load relies on
                // NewData("init") below.
                if (error != null || changes == null) return;
                if (changes.DeletedIndices.Any() || changes.InsertedIndices.Any() ||
                    changes.ModifiedIndices.Any())
                    NewData("project");
            }).DisposeWith(SubscriptionDisposable);

            NewData("init");
        }
        
        protected override void UpdateData(Realm realm, string fromSource)
        {
            try
            {
                // If the query throws, the exception ends here and subscribers keep the previous
                // list.
                var projects = _projectQuery.AllProjects();
                this._projects.OnNext(projects.ToList());
            }
            catch (Exception)
            {
            }
        }
    }
}
